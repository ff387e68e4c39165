/*
 * Compiled XAML page that builds its controls, then creates a view model given this page and makes
 * it the source for its bindings.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedOutListView : ContentPage
    {
        FeedOutListViewModel _feedOutListViewModel;
        public FeedOutListView()
        {
            InitializeComponent();

            _feedOutListViewModel = new FeedOutListViewModel(this);
            // Set after InitializeComponent, so the controls built from XAML exist before they
            // bind to it.
            BindingContext = _feedOutListViewModel;
        }
    }
}
