/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationUseDetailView : ContentPage
    {
        public MedicationUseDetailView()
        {
            // Builds the controls declared in XAML before any use.
            InitializeComponent();
        }
    }
}
