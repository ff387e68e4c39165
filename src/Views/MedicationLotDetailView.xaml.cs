/*
 * Code-behind for a XAML page whose only logic loads its compiled markup on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationLotDetailView : ContentPage
    {
        public MedicationLotDetailView()
        {
            // Without this call, none of the page's XAML content is built.
            InitializeComponent();
        }
    }
}
