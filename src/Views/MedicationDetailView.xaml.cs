/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled ahead of runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationDetailView : ContentPage
    {
        public MedicationDetailView()
        {
            // Loads the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
