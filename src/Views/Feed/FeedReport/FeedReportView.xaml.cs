/*
 * A XAML-compiled page whose constructor builds its controls, then binds them to a feed report
 * view model that receives the page itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PoutryApps.ViewModels.Feed.FeedReport;

namespace PoutryApps.Views.Feed.FeedReport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedReportView : ContentPage
    {
        public FeedReportView()
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML bindings resolve against this view model
            // once the controls exist.
            BindingContext = new ViewModels.Feed.FeedReport.FeedReportViewModel(this);
        }
    }
}
