/*
 * Page code-behind that builds its compiled XAML layout, then binds it to a new feed-price view
 * model.
 */
using PoutryApps.ViewModels.Feed.FeedPrice;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Feed.FeedPrice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedPriceStandardCreateView : ContentPage
    {
        public FeedPriceStandardCreateView()
        {
            InitializeComponent();
            // Set after InitializeComponent, the view model receives this page itself as a
            // reference.
            BindingContext = new FeedPriceStandardCreateViewModel(this);
        }
    }
}
