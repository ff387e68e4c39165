/*
 * Builds a page from compiled XAML and binds it to a new view model that is given the page itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CleanWaterLineCreateView : ContentPage
    {
        CleanWaterLineCreateViewModel cleanWaterLineCreateViewModel;

        public CleanWaterLineCreateView()
        {
            InitializeComponent();
            // The view model keeps a reference to this page.
            cleanWaterLineCreateViewModel = new CleanWaterLineCreateViewModel(this);
            BindingContext = cleanWaterLineCreateViewModel;
        }
    }
}
