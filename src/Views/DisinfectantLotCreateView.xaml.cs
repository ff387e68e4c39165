/*
 * Code-behind for a Xamarin.Forms page that loads its XAML, creates a view model with a reference
 * to this page, and binds the page to it.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantLotCreateView : ContentPage
    {
        private DisinfectantLotCreateViewModel disinfectantLotCreateViewModel;

        public DisinfectantLotCreateView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the page's XAML elements already exist when the
            // view model receives the page.
            disinfectantLotCreateViewModel = new DisinfectantLotCreateViewModel(this);
            BindingContext = disinfectantLotCreateViewModel;
        }
    }
}
