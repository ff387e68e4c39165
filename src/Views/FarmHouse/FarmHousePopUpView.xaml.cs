/*
 * Code-behind for a farm house popup page that loads its compiled XAML, then binds it to a view
 * model holding this page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PoutryApps.ViewModels;
using PoutryApps.ViewModels.FarmHouse;

namespace PoutryApps.Views.FarmHouse
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FarmHousePopUpView : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Constructor
        public FarmHousePopUpView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML controls exist when bindings resolve.
            BindingContext = new FarmHousePopUpViewModel(this);
        }
        #endregion
    }
}
