/*
 * Builds the page from its compiled XAML, then creates its view model and sets it as the binding
 * context.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationLotListView : ContentPage
    {
        MedicationLotListViewModel medicationLotListViewModel;
        public MedicationLotListView()
        {
            InitializeComponent();
            // The view model is handed this page and is created only after InitializeComponent has
            // built the page's elements.
            medicationLotListViewModel = new MedicationLotListViewModel(this);
            this.BindingContext = medicationLotListViewModel;
        }
    }
}
