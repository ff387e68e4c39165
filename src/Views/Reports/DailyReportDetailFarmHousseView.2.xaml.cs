using PoutrySharedViewModels.ViewModels.Reports;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyReportDetailFarmHousseView : ContentPage
    {
        public DailyReportDetailFarmHousseView()
        {
            InitializeComponent();

            // Markup bindings created by InitializeComponent take their values from this view
            // model.
            this.BindingContext = this.IoC.Resolve<DailyReportDetailFarmHousseViewModel>();
        }
    }
}
