/*
 * Code-behind for a compiled-XAML Xamarin.Forms page that loads its layout, then binds it to a
 * view model given this page.
 */
using PoutryApps.ViewModels.Report;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListVaccineScheduleView : ContentPage
    {
        public ListVaccineScheduleView()
        {
            InitializeComponent();

            // Created after InitializeComponent, so the page's XAML elements already exist when
            // the view model receives the page.
            var viewModel = new ListVaccineScheduleViewModel(this);
            BindingContext = viewModel;
        }
    }
}
