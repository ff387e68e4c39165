/*
 * Page code-behind: builds the XAML layout, then creates a view model that receives this page and
 * binds to it.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationLotCreateView : ContentPage
    {
        MedicationLotCreateViewModel medicationLotCreateViewModel;

        public MedicationLotCreateView()
        {
            InitializeComponent();
            medicationLotCreateViewModel = new MedicationLotCreateViewModel(this);
            // Child elements inherit this BindingContext, so the page's XAML bindings resolve
            // against the view model.
            this.BindingContext = medicationLotCreateViewModel;
        }
    }
}
