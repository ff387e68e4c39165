/*
 * Code-behind for a XAML page; its constructor only loads the declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleDetailView : ContentPage
    {
        public VehicleDetailView()
        {
            // Fields for XAML-named elements stay null until this call builds the page.
            InitializeComponent();
        }
    }
}
