/*
 * Shows the feed-out report for one farm house, with the sum of TotalWeight across its rows.
 * Construction starts loading farm houses in the background and hooks the farm-house selection
 * event. Each selection, or a refresh, refetches the report for HouseGuid. The report section
 * stays hidden until a report has been requested for a selected house.
 */
using System;
using PoutryApps.Models;
using PoutryApps.Services.Data.Reports;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Feed.FeedReport
{
    public class FeedReportViewModel : PoutryAppViewModel
    {
        #region Services
        private readonly IFeedReportService _feedReportService;
        #endregion

        #region Fields
        private ObservableCollection<FeedOutModel> _feedReports;
        private double _totalOfWeight;
        private bool _isVisible;
        #endregion

        #region Constructors
        public FeedReportViewModel(Page page) : base(page)
        {
            _feedReportService = PoutryApps.Builders.AppContainer.Resolve<IFeedReportService>();

            IsVisible = false;

            Task.Run( async() =>
            {
                await LoadFarmHouseAsync();
            });

            OnFarmHouseSelectedHandler += OnFarmHouseSelected;
        }

        #endregion

        #region Commands
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(OnRefresh);
            }
        }
        #endregion

        #region Command Handlers
        /// <summary>
        /// Starts the report fetch without awaiting or blocking; exceptions are handled inside
        /// GetFeedReport.
        /// </summary>
        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            GetFeedReport().ConfigureAwait(false).GetAwaiter();
        }
        #endregion

        #region Properties
        public ObservableCollection<FeedOutModel> FeedReports
        {
            get
            {
                return _feedReports;
            }
            set
            {
                _feedReports = value;
                OnPropertyChanged(nameof(FeedReports));
            }
        }

        public double TotalOfWeight
        {
            get
            {
                return _totalOfWeight;
            }
            set
            {
                _totalOfWeight = value;
                OnPropertyChanged(nameof(TotalOfWeight));
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Re-runs the same fetch for the currently selected house.
        /// </summary>
        private async void OnRefresh()
        {
            await GetFeedReport();
        }

        private async Task GetFeedReport()
        {
            try
            {
                // With no house selected, nothing is fetched and the section stays as it was.
                if (!string.IsNullOrEmpty(HouseGuid))
                {
                    _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
                    IsBusy = true;

                    if (_connectionService.IsConnected)
                    {
                        var feedReports = await _feedReportService.GetFeedReportByFarmHouseGuid(HouseGuid);
                        // The total is summed from the fetched rows before they are shown.
                        // Example: rows weighing 120.5 and 79.5 give a TotalOfWeight of 200.
                        TotalOfWeight = feedReports.Sum(x => x.TotalWeight);
                        FeedReports = new ObservableCollection<FeedOutModel>(feedReports);
                    }

                    // Set even when offline, in which case the previous report and total stay on
                    // screen.
                    IsVisible = true;
                }
            }
            catch (Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
