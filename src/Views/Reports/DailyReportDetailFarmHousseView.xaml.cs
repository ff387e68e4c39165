/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML; it adds no behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyReportDetailFarmHousseView : ContentPage
    {
        public DailyReportDetailFarmHousseView()
        {
            // Builds the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
