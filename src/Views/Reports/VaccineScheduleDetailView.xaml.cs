/*
 * A Xamarin.Forms page whose layout comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VaccineScheduleDetailView : ContentPage
    {
        public VaccineScheduleDetailView()
        {
            // Builds the controls declared in XAML; named elements are null until this runs.
            InitializeComponent(); 
        }
    }
}
