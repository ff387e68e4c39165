/*
 * Builds the page from compiled XAML, then creates its view model with a reference to the page and
 * binds the page to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantChangeCreateView : ContentPage
    {
        DisinfectantChangeCreateViewModel disinfectantChangeCreateViewModel;
        public DisinfectantChangeCreateView()
        {
            InitializeComponent();

            disinfectantChangeCreateViewModel = new DisinfectantChangeCreateViewModel(this);
            // Set after InitializeComponent, so the page's XAML bindings resolve against this view
            // model.
            this.BindingContext = disinfectantChangeCreateViewModel;
        }
    }
}
