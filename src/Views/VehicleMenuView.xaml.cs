/*
 * Builds the page from its XAML, then gives a new view model this page and makes it the binding
 * source.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleMenuView : ContentPage
    {
        private readonly VehicleMenuViewModel vehicleMenuViewModel;
        public VehicleMenuView()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the page's XAML elements already exist when the
            // view model receives the page.
            vehicleMenuViewModel = new VehicleMenuViewModel(this);
            BindingContext = vehicleMenuViewModel;
        }
    }
}
