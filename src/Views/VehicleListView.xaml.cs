/*
 * Page that loads its compiled XAML layout, then creates a VehicleListViewModel given this page
 * and uses it as the binding context.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleListView : ContentPage
    {
        VehicleListViewModel vehicleListViewModel;

        public VehicleListView()
        {
            InitializeComponent();

            vehicleListViewModel = new VehicleListViewModel(this);
            // XAML bindings on this page resolve against this view model.
            BindingContext = vehicleListViewModel;
        }
    }
}
