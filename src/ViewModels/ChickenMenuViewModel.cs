/*
 * Serves the chicken menu, where each of six commands pushes a new list or history page from this
 * page. Every handler clears IsEnabled before awaiting navigation and sets it again afterwards, so
 * bound controls can be disabled while the page change runs. One extra flag reports whether the
 * current user role is allowed to see the sold-confirmation entry.
 */
using System;
using System.Windows.Input;
using PoutryApps.Builders;
using PoutryApps.Services.General;
using PoutryApps.Views;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved from the container and read only for the user role.
        /// </summary>
        private readonly ISettingService _settingService;
        public ChickenMenuViewModel(Page page) : base(page)
        {
            _settingService = AppContainer.Resolve<ISettingService>();
        }

        public ICommand ChickenInCommand => new Command(OnChickenInClicked);
        public ICommand ChickenRemovalCommand => new Command(OnChickenRemovalClicked);
        public ICommand ChickenSoldCommand => new Command(OnChickenSoldClicked);
        public ICommand ChickenHistoryCommand => new Command(OnChickenHistoryClicked);
        public ICommand ChickenWeightCommand => new Command(OnChickenWeightClicked);
        public ICommand ChickenSoldConfirmationCommand => new Command(OnChickenSoldConfirmationClicked);

        /// <summary>
        /// This is an exact, case-sensitive comparison against the stored role, recomputed on every
        /// read and raising no change notification.
        /// </summary>
        public bool IsShowChickenSoldConfirmation => _settingService.UserRoleSetting == "PoutryAdministrator";

        async void OnChickenInClicked()
        {
            IsEnabled = false;
            // Each tap builds a fresh page instance; IsEnabled is restored only once this await
            // completes.
            await _navigationService.NavigateToAsync(Page, new ChickenInListView());
            IsEnabled = true;
        }

        async void OnChickenRemovalClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new ChickenRemovalListView());
            IsEnabled = true;
        }

        async void OnChickenSoldClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new ChickenSoldListView());
            IsEnabled = true;
        }

        async void OnChickenHistoryClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new ChickenTransactionHistoryView());
            IsEnabled = true;
        }

        async void OnChickenWeightClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new ChickenWeightListView());
            IsEnabled = true;
        }

        async void OnChickenSoldConfirmationClicked()
        {
            IsEnabled = false;
            // The command itself does no role check; the role is consulted only through
            // IsShowChickenSoldConfirmation.
            await _navigationService.NavigateToAsync(Page, new ChickenSoldConfirmationListView());
            IsEnabled = true;
        }
    }
}
