/*
 * Sets up a Xamarin.Forms page whose view model receives the page itself and then serves as the
 * binding context for its XAML.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantUseListView : ContentPage
    {
        public DisinfectantUseListViewModel disinfectantUseListViewModel;
        public DisinfectantUseListView()
        {
            // Runs before the view model is built, so the XAML controls already exist when the
            // page is handed to it.
            InitializeComponent();

            disinfectantUseListViewModel = new DisinfectantUseListViewModel(this);

            this.BindingContext = disinfectantUseListViewModel;

        }
    }
}
