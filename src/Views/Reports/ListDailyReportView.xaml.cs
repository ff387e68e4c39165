/*
 * Creates a compiled-XAML Xamarin.Forms page and binds it to a daily report list view model built
 * with this page.
 */
namespace PoutryApps.Views.Reports
{
    using PoutryApps.ViewModels.Report;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListDailyReportView : ContentPage
    {
        public ListDailyReportView()
        {
            this.InitializeComponent();

            var viewModel = new DailyReportListViewModel(this);

            // XAML bindings declared in the page resolve against this view model once it becomes
            // the binding context.
            this.BindingContext = viewModel;
        }
    }
}
