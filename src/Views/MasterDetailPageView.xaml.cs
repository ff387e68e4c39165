/*
 * Builds a master-detail shell whose menu drives navigation. Choosing an entry either replaces the
 * detail area with a new page, or, for logout, clears settings, drops push subscriptions and
 * returns to login.
 */
using PoutryApps.Builders;
using PoutryApps.Enumerations;
using PoutryApps.Services.General;
using PoutryApps.ViewModels;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailPageView : MasterDetailPage
    {
        private readonly ISettingService _settingsService;
        private readonly INavigationService _navigationService;
        public MasterDetailPageView()
        {
            InitializeComponent();

            _settingsService = AppContainer.Resolve<ISettingService>();
            _navigationService = AppContainer.Resolve<INavigationService>();

            // masterView exists only after InitializeComponent, so this subscription must follow
            // it.
            masterView.ListViewMenu.ItemSelected += ListViewMenu_ItemSelected;
        }

        private async void ListViewMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null or non-menu selection, including the one raised by resetting SelectedItem
            // below, is ignored.
            var item = e.SelectedItem as MasterNavigationItem;
            if (item != null)
            {
                if (item.MenuItemType != MenuItemType.Logout)
                {
                    // Built by reflection, so Target must be a Page type with a public
                    // parameterless constructor.
                    Detail = new NavigationPage((Page)System.Activator.CreateInstance(item.Target));
                    // Clearing the selection lets the same entry fire again when tapped next.
                    masterView.ListViewMenu.SelectedItem = null;
                    IsPresented = false;
                }
                else
                {
                    _settingsService.ClearSetting();
                    CrossFirebasePushNotification.Current.UnsubscribeAll();
                    await _navigationService.NavigateToLogin();
                }
            }
        }
    }
}
