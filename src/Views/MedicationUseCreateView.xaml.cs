/*
 * Creates the page from its XAML, makes a view model that receives the page itself, and binds the
 * page to that view model.
 */
using PoutryApps.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MedicationUseCreateView : ContentPage
	{
        private MedicationUseCreateViewModel medicationUseCreateViewModel;

		public MedicationUseCreateView ()
		{
			InitializeComponent ();

            medicationUseCreateViewModel = new MedicationUseCreateViewModel(this);

            // Bindings declared in the XAML resolve against this view model once it is set as the
            // binding context.
            this.BindingContext = medicationUseCreateViewModel;
        }
	}
}
