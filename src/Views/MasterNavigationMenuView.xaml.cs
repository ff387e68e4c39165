/*
 * Code-behind for a Xamarin.Forms page that loads its XAML, then creates a MasterNavigationMenu
 * and makes it the page's binding context.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterNavigationMenuView : ContentPage
    {
        private MasterNavigationMenu _masterNavigationMenu;

        public MasterNavigationMenuView()
        {
            InitializeComponent();

            _masterNavigationMenu = new MasterNavigationMenu();

            // Each page instance gets its own menu object, which the XAML bindings then resolve
            // against.
            BindingContext = _masterNavigationMenu;
        }
    }
}
