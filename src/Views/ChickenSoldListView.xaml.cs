/*
 * Code-behind for a XAML page: after loading its markup, it builds a view model that is given the
 * page itself and binds the page to it.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenSoldListView : ContentPage
    {
        ChickenSoldListViewModel _chickenSoldListViewModel;
        public ChickenSoldListView()
        {
            InitializeComponent();
            _chickenSoldListViewModel = new ChickenSoldListViewModel(this);
            // This runs after InitializeComponent, so the elements already loaded from the markup
            // inherit this view model as their binding context.
            BindingContext = _chickenSoldListViewModel;
        }
    }
}
