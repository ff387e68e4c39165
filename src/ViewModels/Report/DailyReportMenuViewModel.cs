/*
 * Backs the report menu. Each command pushes one report page through the navigation service and
 * keeps IsEnabled false while that navigation is awaited, so controls bound to IsEnabled cannot
 * start a second push in the meantime. The summary command opens AquaConnectReportView. The FCR
 * report entry is shown for every role except one.
 */
using PoutryApps.Builders;
using PoutryApps.Services.General;
using PoutryApps.Views.Feed.FeedReport;
using PoutryApps.Views.Reports;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Report
{
    public class DailyReportMenuViewModel : BaseViewModel
    {
        private readonly ISettingService _settingService;

        public DailyReportMenuViewModel(Page page) : base(page)
        {
            _settingService = AppContainer.Resolve<ISettingService>();
        }

        public ICommand VaccineScheduleReportCommand => new Command(OnVaccineScheduleReportCommand);
        public ICommand DailyReportCommand => new Command(OnDailyReportCommand);
        public ICommand FeedReportCommand => new Command(OnFeedReportClicked);
        public ICommand FCRReportCommand => new Command(OnFCRReportClicked);
        public ICommand SummaryReportCommand => new Command(OnSummaryReportClicked);

        /// <summary>
        /// Exact, case-sensitive comparison: only the role string "Sale" hides the entry, and null
        /// or any other role shows it. The value is computed on each read and raises no change
        /// notification.
        /// </summary>
        public bool IsShowFCRReport
        {
            get
            {
                return _settingService.UserRoleSetting != "Sale";
            }
        }

        private async void OnVaccineScheduleReportCommand()
        {
            // Set before the await and reset after it, so the menu stays disabled for as long as
            // the push takes.
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new VaccineScheduleReportView());

            IsEnabled = true;
        }

        private async void OnDailyReportCommand()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new ListDailyReportView());

            IsEnabled = true;
        }

        private async void OnFeedReportClicked()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new FeedReportView());

            IsEnabled = true;
        }

        private async void OnFCRReportClicked()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new FCRReportView());

            IsEnabled = true;
        }

        private async void OnSummaryReportClicked()
        {
            IsEnabled = false;

            await _navigationService.NavigateToAsync(Page, new AquaConnectReportView());

            IsEnabled = true;
        }
    }
}
