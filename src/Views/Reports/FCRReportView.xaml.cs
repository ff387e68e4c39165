/*
 * Code-behind for a compiled XAML page that loads its markup, then binds it to a report view
 * model.
 */
using PoutryApps.ViewModels.Report;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FCRReportView : ContentPage
    {
        public FCRReportView()
        {
            InitializeComponent();
            // Set after InitializeComponent; the view model is handed this page instance.
            BindingContext = new FCRReportViewModel(this);
        }
    }
}
