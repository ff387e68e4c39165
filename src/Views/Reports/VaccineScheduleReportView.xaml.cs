/*
 * Page code that loads its XAML layout, then binds to a vaccine schedule report view model built
 * with a reference to the page.
 */
using PoutryApps.ViewModels.Report;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VaccineScheduleReportView : ContentPage
    {
        public VaccineScheduleReportView()
        {

            // This runs first so the XAML elements exist before the binding context is set.
            InitializeComponent();

            VaccineScheduleReportViewModel vm = new VaccineScheduleReportViewModel(this);
            this.BindingContext = vm;

        }
    }
}
