/*
 * Code-behind for a Xamarin.Forms page: it builds the XAML layout, then creates a view model that
 * is handed this page, and makes it the binding context.
 */
using PoutryApps.Services;
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantCreateView : ContentPage
    {
        private DisinfectantCreateViewModel disinfectantCreateViewModel;

        public DisinfectantCreateView()
        {
            InitializeComponent();

            this.disinfectantCreateViewModel = new DisinfectantCreateViewModel(this);
            // Bindings declared in the XAML resolve against this view model once it is the page's
            // binding context.
            this.BindingContext = disinfectantCreateViewModel;
        }
    }
}
