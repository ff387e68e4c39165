/*
 * Code-behind that builds the page from its compiled XAML and binds it to a view model constructed
 * with this page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels.Feed.FeedPrice;

namespace PoutryApps.Views.Feed.FeedPrice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedPriceStandardListView : ContentPage
    {
        public FeedPriceStandardListView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the elements created from XAML already exist when
            // their bindings resolve against the view model.
            BindingContext = new FeedPriceStandardListViewModel(this);
        }
    }
}
