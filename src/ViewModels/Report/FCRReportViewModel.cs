/*
 * Shows the FCR and growth rows for the selected house. The constructor loads the farm houses in
 * the background and subscribes to house selection, and each selection or refresh runs one fetch
 * for the current HouseGuid. A fetch does nothing when no house is set and requests data only
 * while connected. It wraps the result in a new ObservableCollection, so the list binding is
 * replaced as a whole.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data.Reports;
using PoutryApps.Views.Feed;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using PoutryApps.Models.Reports;
using PoutryApps.Views.Feed.FeedReport;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Report
{
    public class FCRReportViewModel : PoutryAppViewModel
    {
        private readonly IFCRReportService _iFCRReportService;
        private ObservableCollection<AverageDailyGrowth_FCRModel> _fCRReports;
        private bool _isVisible;



        public FCRReportViewModel(Page page) : base(page)
        {
            _iFCRReportService = AppContainer.Resolve<IFCRReportService>();


            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
            });

            // Subscribe to Farm House Selection
            OnFarmHouseSelectedHandler += OnFarmHouseSelected;


        }

        /// <summary>
        /// Rebuilt on each read. Refresh fetches again for the same HouseGuid.
        /// </summary>
        public ICommand RefreshCommand => new Command(OnRefresh);

        public ObservableCollection<AverageDailyGrowth_FCRModel> FCRReports
        {
            get => _fCRReports;
            set
            {
                _fCRReports = value;
                OnPropertyChanged();
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            // Raised with an explicit name rather than the caller name, so the string must be
            // changed too if the property is renamed.
            set { _isVisible = value; OnPropertyChanged("IsVisible"); }
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            GetFCRFeedReport().ConfigureAwait(false).GetAwaiter();

        }
        private async void OnRefresh()
        {
            await GetFCRFeedReport();
        }

        private async Task GetFCRFeedReport()
        {
            try
            {
                // A null or empty guid means no house is selected yet, so the loading dialog, the
                // request and the visibility change are all skipped.
                if (!string.IsNullOrEmpty(HouseGuid))
                {
                    _dialogService.ShowLoading(_languageService.GetString("str_Loading"));

                    IsBusy = true;

                    // When offline, no request is made and FCRReports keeps its previous rows, but
                    // IsVisible below is still set to true.
                    if (_connectionService.IsConnected)
                    {
                        var fcrReport = await _iFCRReportService.GetFCRReportByFarmHouseGuid(HouseGuid);

                        FCRReports = new ObservableCollection<AverageDailyGrowth_FCRModel>(fcrReport);
                    }

                    IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
