/*
 * Menu with two entries, each opening a list page: house cleans or water line cleans. IsEnabled is
 * cleared while each navigation is awaited and set back once it completes.
 */
using PoutryApps.Views;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class HouseCleanMenuViewModel : BaseViewModel
    {
        public HouseCleanMenuViewModel(Page page) : base(page) { }

        public ICommand HouseCleanListCommand => new Command(OnHouseCleanListClicked);
        public ICommand WaterLineCleanListCommand => new Command(OnWaterLineListClicked);

        private async void OnWaterLineListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new CleanWaterLineListView());
            IsEnabled = true;
        }
        private async void OnHouseCleanListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new HouseCleanListView());
            IsEnabled = true;
        }
    }
}
