/*
 * Code-behind for a Xamarin.Forms page: it loads the compiled XAML, then creates a view model that
 * is handed the page itself and becomes its binding source.
 */
using PoutryApps.ViewModels;
using PoutryApps.ViewModels.Disinfectant;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectionMenuView : ContentPage
    {
        DisinfectantMenuViewModel disinfectantMenuViewModel;

        public DisinfectionMenuView()
        {

            InitializeComponent();
            disinfectantMenuViewModel = new DisinfectantMenuViewModel(this);
            // Set after InitializeComponent, so the XAML bindings created there resolve against
            // this view model.
            BindingContext = disinfectantMenuViewModel;
        }
    }
}
