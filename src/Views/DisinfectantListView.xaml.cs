/*
 * Builds the page from its compiled XAML, then creates a view model that is handed this page and
 * sets it as the page's binding context.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantListView : ContentPage
    {
        private DisinfectantListViewModel disinfectantListViewModel;
        public DisinfectantListView()
        {
            InitializeComponent();
            disinfectantListViewModel = new DisinfectantListViewModel(this);
            // The XAML bindings created by InitializeComponent resolve against this view model.
            BindingContext = disinfectantListViewModel;
        }
    }
}
