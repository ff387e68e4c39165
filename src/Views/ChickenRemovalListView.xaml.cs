/*
 * Code-behind for a XAML page: it creates the page's view model, passing the page itself, and
 * makes that view model the source for the page's bindings.
 */
using PoutryApps.ViewModels.ChickenRemoval;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenRemovalListView : ContentPage
    {
        readonly ChickenRemovalListViewModel _chickenRemovalListViewModel;
        public ChickenRemovalListView()
        {
            InitializeComponent();
            _chickenRemovalListViewModel = new ChickenRemovalListViewModel(this);
            // Assigned after InitializeComponent, so the elements declared in the XAML exist by
            // the time their bindings take this view model as their source.
            BindingContext = _chickenRemovalListViewModel;
        }
    }
}
