/*
 * Builds the page's XAML layout, then creates a view model given the page itself and makes it the
 * source of the page's bindings.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PoutryApps.Views
{  
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantLotListView : ContentPage
    {
        DisinfectantLotListViewModel disinfectantLotListViewModel;
        public DisinfectantLotListView()
        {
            InitializeComponent();
            disinfectantLotListViewModel = new DisinfectantLotListViewModel(this);
            // Bindings declared in the XAML resolve against this view model once it is assigned.
            BindingContext = disinfectantLotListViewModel;
        }
    }
}
