/*
 * Code-behind for a compiled XAML page that creates its view model, passing the page itself, and
 * uses it as the data source for bindings.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationUseListView : ContentPage
    {
        public MedicationUseListViewModel medicationUseListViewModel;
        public MedicationUseListView()
        {
            InitializeComponent();

            this.medicationUseListViewModel = new MedicationUseListViewModel(this);

            // Bindings declared in the XAML resolve against this view model once it is set.
            this.BindingContext = this.medicationUseListViewModel;

        }
    }
}
