/*
 * Starts the app. It loads the XAML, builds the service container, and adds the device-sized menu
 * styles and shared list templates to the app resources. It then hands control to the navigation
 * service.
 */
using PoutryApps.Builders;
using PoutryApps.Services.General;
using PoutryApps.Views;
using PoutryApps.Views.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // Must run before any Resolve call below, since those calls read from this container.
            AppContainer.Build();

            // The menu styles follow the screen size; the list templates are shared by several pages.
            var resolutionService = AppContainer.Resolve<IResolutionService>();
            // Extra-small is checked before small, so a device matching both gets the extra-small
            // styles. The cast gives the nested conditional a common ResourceDictionary type.
            Resources.MergedDictionaries.Add(resolutionService.IsAXSmallDevice() ? XSmallDeviceMenuStyle.SharedInstance
                : resolutionService.IsASmallDevice() ? (ResourceDictionary)SmallDeviceMenuStyle.SharedInstance
                : GeneralDeviceMenuStyle.SharedInstance);
            Resources.MergedDictionaries.Add(FarmHouseListViewTemplate.SharedInstance);
            Resources.MergedDictionaries.Add(FeedListViewTemplate.SharedInstance);

            // Runs last so the pages it opens can already find the merged styles and templates.
            AppContainer.Resolve<INavigationService>().InitNavigate();
        }
    }
}
