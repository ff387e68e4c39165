/*
 * Builds the page from its compiled XAML, then creates a view model that holds a reference to the
 * page.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationListView : ContentPage
    {
        MedicationListViewModel medicationListViewModel;
        public MedicationListView()
        {
            InitializeComponent();

            medicationListViewModel = new MedicationListViewModel(this);
            // This runs after InitializeComponent, so the page's XAML bindings resolve against
            // this view model.
            BindingContext = medicationListViewModel;
        }
    }
}
