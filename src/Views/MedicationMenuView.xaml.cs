/*
 * Builds the medication menu page from its compiled XAML, then binds it to a view model that is
 * handed the page itself.
 */
using PoutryApps.ViewModels.Medication;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationMenuView : ContentPage
    {
        private readonly MedicationMenuViewModel medicationMenuViewModel;

        public MedicationMenuView()
        {
            InitializeComponent();

            // Created after InitializeComponent, so the page's XAML elements already exist when
            // the view model receives it.
            medicationMenuViewModel = new MedicationMenuViewModel(this);
            BindingContext = medicationMenuViewModel;
        }
    }
}
