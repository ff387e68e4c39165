/*
 * Code-behind for a Xamarin.Forms page that builds its view model, handing it the page itself, and
 * binds the page to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenWeightListView : ContentPage
    {
        ChickenWeightListViewModel _chickenweightListViewModel;

        public ChickenWeightListView()
        {
            InitializeComponent();
            _chickenweightListViewModel = new ChickenWeightListViewModel(this);
            // Bindings declared in the page's XAML resolve against this view model instance.
            BindingContext = _chickenweightListViewModel;
        }
    }
}
