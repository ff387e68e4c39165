/*
 * Code-behind for a compiled XAML page that creates its view model, handing it this page, and
 * makes that view model the binding source.
 */
using PoutryApps.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VehicleCreateView : ContentPage
	{
		VehicleCreateViewModel vehicleCreateViewModel;
		public VehicleCreateView()
		{
			InitializeComponent();
			vehicleCreateViewModel = new VehicleCreateViewModel(this);
			// Setting this after InitializeComponent makes the XAML-declared bindings resolve
			// against the view model.
			BindingContext = vehicleCreateViewModel;
		}
	}
}
