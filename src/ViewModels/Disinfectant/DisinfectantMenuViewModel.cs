/*
 * Menu page whose five commands each push a different disinfectant-related list page from the
 * current page. Every handler follows the same steps: it sets IsEnabled to false, awaits the
 * navigation, then sets IsEnabled back to true. IsEnabled is therefore false only while a push is
 * in progress.
 */
using PoutryApps.Views;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Disinfectant
{
    public class DisinfectantMenuViewModel : BaseViewModel
    {
        public DisinfectantMenuViewModel(Page page) : base (page)
        {}

        #region Commands

        /// <summary>
        /// Each command property returns a new Command on every read.
        /// </summary>
        public ICommand DisinfectantListCommand => new Command(OnDisinfectantListClicked);
        public ICommand DisinfectantLotListCommand => new Command(OnDisinfectantLotListClicked);
        public ICommand DisinfectantUseListCommand => new Command(OnDisinfectantUseListClicked);
        public ICommand DisinfectantChangeListCommand => new Command(OnDisinfectantChangeListClicked);
        public ICommand EnterHouseDisinfectionListCommand => new Command(OnEnterHouseDisinfectionListClicked);

        #endregion

        #region Private Command Methods

        /// <summary>
        /// Every handler creates its view afresh, so a list page is never reused between visits.
        /// </summary>
        private async void OnDisinfectantChangeListClicked()
        {
            IsEnabled = false;
            // NavigateToAsync receives the current Page as the origin and the new view as the
            // target.
            await _navigationService.NavigateToAsync(Page, new DisinfectantChangeListView());
            IsEnabled = true;
        }

        private async void OnDisinfectantListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new DisinfectantListView());
            IsEnabled = true;
        }

        private async void OnDisinfectantLotListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new DisinfectantLotListView());
            IsEnabled = true;
        }

        private async void OnDisinfectantUseListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new DisinfectantUseListView());
            IsEnabled = true;
        }

        private async void OnEnterHouseDisinfectionListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new EnterHouseDisinfectionListView());
            IsEnabled = true;
        }

        #endregion
    }
}
