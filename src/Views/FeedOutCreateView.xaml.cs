/*
 * Loads the page's compiled XAML, then creates a view model that is given this page and makes it
 * the binding source for the page's bindings.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedOutCreateView : ContentPage
    {
        FeedOutCreateViewModel _feedOutCreateViewModel;

        public FeedOutCreateView()
        {
            InitializeComponent();

            _feedOutCreateViewModel = new FeedOutCreateViewModel(this);
            BindingContext = _feedOutCreateViewModel;
        }
    }
}
