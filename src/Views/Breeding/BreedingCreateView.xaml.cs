/*
 * Popup page code-behind that loads its compiled XAML, then binds to a new BreedingCreateViewModel
 * that is handed the page itself.
 */
using PoutryApps.ViewModels;
using PoutryApps.ViewModels.Breeding;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Breeding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BreedingCreateView : PopupPage 
    {

        public BreedingCreateView()
        {
            InitializeComponent();

            // Set after InitializeComponent, so the bindings declared in XAML already exist and
            // resolve against this view model.
            BindingContext = new BreedingCreateViewModel(this);
           
        }
    }
}
