using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AquaConnectReportView : ContentPage
    {
        public AquaConnectReportView()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
