/*
 * Page that loads its compiled XAML layout, then binds itself to a daily report menu view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportMenu   : ContentPage
    {
        public ReportMenu()
        {
            InitializeComponent();
            // The view model is handed this page instance when it is constructed.
            var vm = new ViewModels.Report.DailyReportMenuViewModel(this);
            BindingContext = vm;
        }
    }
}
