/*
 * Code-behind page that creates its view model, passing the page itself, and makes it the XAML
 * binding source.
 */
using PoutryApps.ViewModels.Feed;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedCreateView : ContentPage
    {
        private FeedCreateViewModel FeedCreateViewModel;
        public FeedCreateView()
        {
            InitializeComponent();
            FeedCreateViewModel = new FeedCreateViewModel(this);
            // XAML bindings resolve against this view model once it is set as the context.
            BindingContext = FeedCreateViewModel;
        }
    }
}
