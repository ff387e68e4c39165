/*
 * Xamarin.Forms page that loads its compiled XAML, then binds it to a report view model given the
 * page itself.
 */
using PoutryApps.ViewModels.Report;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class AquaConnectReportView : ContentPage {
        public AquaConnectReportView() {
            this.InitializeComponent();
            // Set after InitializeComponent, so the XAML controls already exist when their
            // bindings pick up this context.
            this.BindingContext = new AquaConnectReportViewModel(this);
        }
    }
}
