/*
 * Loads the page's compiled XAML, then binds it to a new vaccine-schedule-creation view model that
 * is given the page itself.
 */
using PoutryApps.ViewModels.Report;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegisterVaccineScheduleView : ContentPage
	{
		public RegisterVaccineScheduleView ()
		{
			InitializeComponent ();
            
            var vaccineScheduleCreate = new VaccineScheduleCreateViewModel(this);
			// Bindings declared in the page's XAML resolve against this view model.
			BindingContext = vaccineScheduleCreate;
        
        }
    }
}
