/*
 * Backs the home tiles: each command opens one list or menu page through the navigation service,
 * and IsShowSeedWeight hides a tile from users whose role setting is "Sale".
 */
using PoutryApps.Builders;
using PoutryApps.Services.General;
using PoutryApps.Views;
using PoutryApps.Views.ExpenseTransaction;
using PoutryApps.Views.FeedBack;
using PoutryApps.Views.Reports;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// Tiles of both home pages (aqua and poultry); each opens one screen or menu.
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Queried each time IsShowSeedWeight is read; that property raises no change notification
        /// of its own.
        /// </summary>
        private readonly ISettingService _settingService;

        public HomeViewModel(Page page) : base(page)
        {
            _settingService = AppContainer.Resolve<ISettingService>();
        }

        #region Properties
        /// <summary>
        /// Hidden for the "Sale" role, like the other farm-data screens (water quality, FCR).
        /// </summary>
        public bool IsShowSeedWeight => _settingService.UserRoleSetting != "Sale";
        #endregion

        #region Commands
        /// <summary>
        /// Each command passes a factory, so a page is built only when its tile is tapped, inside
        /// Open.
        /// </summary>
        public ICommand FarmHouseCommand => new Command(() => Open(() => new FarmHouseListView()));
        public ICommand ChickenInCommand => new Command(() => Open(() => new ChickenInListView()));
        public ICommand FeedCommand => new Command(() => Open(() => new FeedMenuView()));
        public ICommand ChickenSoldCommand => new Command(() => Open(() => new ChickenSoldListView()));
        public ICommand ExpenseCommand => new Command(() => Open(() => new ExpenseTransactionListView()));
        public ICommand FeedBackCommand => new Command(() => Open(() => new FeedBackListView()));
        public ICommand AquaConnectReportCommand => new Command(() => Open(() => new AquaConnectReportView()));
        public ICommand ChickenWeightCommand => new Command(() => Open(() => new ChickenWeightListView()));
        public ICommand EmployeeCommand => new Command(() => Open(() => new EmployeeMenuView()));
        public ICommand HouseKeepingCommand => new Command(() => Open(() => new HouseCleanMenuView()));
        public ICommand ChickenCommand => new Command(() => Open(() => new ChickenMenuView()));
        public ICommand DisinfectionCommand => new Command(() => Open(() => new DisinfectionMenuView()));
        public ICommand VehicleCommand => new Command(() => Open(() => new VehicleMenuView()));
        public ICommand MedicationCommand => new Command(() => Open(() => new MedicationMenuView()));
        #endregion

        #region Private Methods
        /// <summary>
        /// IsEnabled is false from before the page is built until NavigateToAsync completes, so
        /// bound tiles can be disabled during navigation; it is set back to true afterwards.
        /// </summary>
        private async void Open(Func<Page> createPage)
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, createPage());
            IsEnabled = true;
        }
        #endregion
    }
}
