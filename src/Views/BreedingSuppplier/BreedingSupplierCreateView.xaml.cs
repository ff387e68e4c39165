/*
 * Defines a popup page with compiled XAML that binds to a BreedingSupplierCreateViewModel.
 */
using PoutryApps.ViewModels.BreedingSupplier;

using Rg.Plugins.Popup.Pages;

using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.BreedingSuppplier
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BreedingSupplierCreateView : PopupPage
    {
        public BreedingSupplierCreateView()
        {
            InitializeComponent();
            // Passes the popup itself, so the view model holds it as its Page.
            BindingContext = new BreedingSupplierCreateViewModel(this);
        }
    }
}
