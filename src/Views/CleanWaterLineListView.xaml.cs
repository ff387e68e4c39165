/*
 * Creates the page's view model, passing it the page itself, and makes that view model the source
 * for the page's data bindings.
 */
using PoutryApps.ViewModels;

using Xamarin.Essentials;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CleanWaterLineListView : ContentPage
    {

        public CleanWaterLineListViewModel cleanWaterLineListViewModel;

        public CleanWaterLineListView()
        {
            // Builds the controls declared in XAML before the view model is given this page.
            InitializeComponent();
            cleanWaterLineListViewModel = new CleanWaterLineListViewModel(this);
            BindingContext = cleanWaterLineListViewModel;
        }
    }
}
