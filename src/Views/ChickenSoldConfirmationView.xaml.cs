/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenSoldConfirmationView : ContentPage
    {
        public ChickenSoldConfirmationView()
        {
            // Builds the XAML-declared controls, which stay null until this call.
            InitializeComponent();
        }
    }
}
