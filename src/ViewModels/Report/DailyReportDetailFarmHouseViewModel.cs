/*
 * Shows the daily detail report of one poultry house for one date, both passed to the constructor.
 * The constructor stores the house guid in the shared farm house service's cache and in a local
 * field that backs the overridden HouseGuid. In the background it then loads the farm houses and
 * afterwards fetches the detail for that house and date. A later house-selection event fetches
 * again, using whatever HouseGuid then holds and the unchanged SelectedDate. Each fetch replaces
 * DailyReportDetailModel and then re-assigns every exposed field through its setter, so bound
 * labels get separate change notifications.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data.Reports;
using PoutryApps.Services.General;
using PoutryApps.Views.Reports;
using System;
using System.Threading.Tasks;
using PoutryApps.Models.Reports;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Report
{
    public class DailyReportDetailFarmHouseViewModel : PoutryAppViewModel
    {
        private readonly IDailyReportService _dailyReportService;
        /// <summary>
        /// Public field and backing store for DailyReportDetailModel and for every field property
        /// below. It starts as an empty model so bindings read default values until the first fetch
        /// completes.
        /// </summary>
        public DailyReportDetailModel _dailyReportDetailModel;
        private DateTime _selectedDate;
        private string _houseGuid;

        public DailyReportDetailFarmHouseViewModel(Page page,string houseGuid, DateTime selectedDate) : base(page)
        {
            _dailyReportService = AppContainer.Resolve<IDailyReportService>();

            // Written to the shared farm house service before LoadFarmHouseAsync runs in the
            // background task below.
            _farmHouseService.CachedFarmHouseGuid = houseGuid;
            // Set here, not left to a selection event, so the first GetDailyReportDetail call
            // already has the house that was passed in.
            _houseGuid = houseGuid;

            _selectedDate = selectedDate;
            _dailyReportDetailModel = new DailyReportDetailModel();


            // The two calls are awaited in order, so the detail fetch starts only after the farm
            // houses have loaded. Neither the constructor nor anything else observes the task's
            // outcome.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                await GetDailyReportDetail();
            });



            // Subscribe to Farm House Selection
            OnFarmHouseSelectedHandler += OnFarmHouseSelected;
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)

        {
             // Not awaited; exceptions are caught inside GetDailyReportDetail, so none reach this
             // handler.
             GetDailyReportDetail().ConfigureAwait(false).GetAwaiter();
        }


        /// <summary>
        /// Overrides the base HouseGuid with a local field, so any assignment to HouseGuid, from
        /// this class or its base, lands in _houseGuid, which the fetch reads.
        /// </summary>
        public override string HouseGuid
        {
            get => _houseGuid;
            set
            {
                _houseGuid = value;
                OnPropertyChanged();
            }
        }

        public DailyReportDetailModel DailyReportDetailModel
        {
            get => _dailyReportDetailModel;
            set
            {
                _dailyReportDetailModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Changing it raises a notification but does not start a new fetch. The next fetch, from a
        /// selection event, uses the new date.
        /// </summary>
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                _selectedDate = value;
                OnPropertyChanged();
            }
        }

        public double DateOldChicken
        {
            get => _dailyReportDetailModel.DateOldChicken;
            set
            {
                _dailyReportDetailModel.DateOldChicken = value;
                OnPropertyChanged();

            }
        }

        public string HouseName
        {
            get => _dailyReportDetailModel.HouseName;
            set
            {
                _dailyReportDetailModel.HouseName = value;
                OnPropertyChanged();
            }
        }
        public DateTime? ArrivalDate
        {
            get => _dailyReportDetailModel.ArrivalDate;
            set
            {
                _dailyReportDetailModel.ArrivalDate = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Named AgeDay here but backed by the model's AgeDays.
        /// </summary>
        public int AgeDay
        {
            get => _dailyReportDetailModel.AgeDays;
            set
            {
                _dailyReportDetailModel.AgeDays = value;
                OnPropertyChanged();
            }
        }

        public double ChickenRemovelsByDay
        {
            get => _dailyReportDetailModel.ChickenRemovelsByDay;
            set
            {
                _dailyReportDetailModel.ChickenRemovelsByDay = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Named TotalChickenRemovel here but backed by the model's TotalChickenRemovels.
        /// </summary>
        public double TotalChickenRemovel
        {
            get => _dailyReportDetailModel.TotalChickenRemovels;
            set
            {
                _dailyReportDetailModel.TotalChickenRemovels = value;
                OnPropertyChanged();
            }
        }
        public double Bw1stWeek
        {
            get => _dailyReportDetailModel.Bw1stWeek;
            set
            {
                _dailyReportDetailModel.Bw1stWeek = value;
                OnPropertyChanged();
            }
        }
        public double Bw2stWeek
        {
            get => _dailyReportDetailModel.Bw2stWeek;
            set
            {
                _dailyReportDetailModel.Bw2stWeek = value;
                OnPropertyChanged();
            }
        }
        public double Bw3stWeek
        {
            get => _dailyReportDetailModel.Bw3stWeek;
            set
            {
                _dailyReportDetailModel.Bw3stWeek = value;
                OnPropertyChanged();
            }
        }
        public double Bw4stWeek
        {
            get => _dailyReportDetailModel.Bw4stWeek;
            set
            {
                _dailyReportDetailModel.Bw4stWeek = value;
                OnPropertyChanged();
            }
        }
        public double Bw5stWeek
        {
            get => _dailyReportDetailModel.Bw5stWeek;
            set
            {
                _dailyReportDetailModel.Bw5stWeek = value;
                OnPropertyChanged();
            }
        }

        public double EvbenexNorm1
        {
            get => _dailyReportDetailModel.EvbenexNorm1;
            set
            {
                _dailyReportDetailModel.EvbenexNorm1 = value;
                OnPropertyChanged();
            }
        }
        public double EvbenexNorm2
        {
            get => _dailyReportDetailModel.EvbenexNorm2;
            set
            {
                _dailyReportDetailModel.EvbenexNorm2 = value;
                OnPropertyChanged();
            }
        }
        public double EvbenexNorm3
        {
            get => _dailyReportDetailModel.EvbenexNorm3;
            set
            {
                _dailyReportDetailModel.EvbenexNorm3 = value;
                OnPropertyChanged();
            }
        }
        public double EvbenexNorm4
        {
            get => _dailyReportDetailModel.EvbenexNorm4;
            set
            {
                _dailyReportDetailModel.EvbenexNorm4 = value;
                OnPropertyChanged();
            }
        }
        public double EvbenexNorm5
        {
            get => _dailyReportDetailModel.EvbenexNorm5;
            set
            {
                _dailyReportDetailModel.EvbenexNorm5 = value;
                OnPropertyChanged();
            }
        }
        public int EvbenexNormFeedInTake
        {
            get => _dailyReportDetailModel.EvbenexNormFeedInTake;
            set
            {
                _dailyReportDetailModel.EvbenexNormFeedInTake = value;
                OnPropertyChanged();
            }
        }
        public double FeedRateByDay
        {
            get => _dailyReportDetailModel.FeedRateByDay;
            set
            {
                _dailyReportDetailModel.FeedRateByDay = value;
                OnPropertyChanged();
            }
        }

        private async Task GetDailyReportDetail()
        {
            try
            {
                IsBusy = true;

                // Assigning through the property rather than the field raises a notification for
                // the whole model, for bindings that reach into it directly.
                DailyReportDetailModel = await _dailyReportService.GetDailyReportDetailAsync(HouseGuid, SelectedDate);

                // From here on, each line reads a value from the freshly fetched model and writes
                // it back into that same model. No value changes; the round trip exists for the
                // PropertyChanged each setter raises under its own property name.
                HouseName = DailyReportDetailModel.HouseName;

                DateOldChicken = DailyReportDetailModel.DateOldChicken;

                ArrivalDate = DailyReportDetailModel.ArrivalDate;

                AgeDay = DailyReportDetailModel.AgeDays;

                ChickenRemovelsByDay = DailyReportDetailModel.ChickenRemovelsByDay;

                TotalChickenRemovel = DailyReportDetailModel.TotalChickenRemovels;

                Bw1stWeek = DailyReportDetailModel.Bw1stWeek;

                Bw2stWeek = DailyReportDetailModel.Bw2stWeek;

                Bw3stWeek = DailyReportDetailModel.Bw3stWeek;

                Bw4stWeek = DailyReportDetailModel.Bw4stWeek;

                Bw5stWeek = DailyReportDetailModel.Bw5stWeek;

                EvbenexNorm1 = DailyReportDetailModel.EvbenexNorm1;

                EvbenexNorm2 = DailyReportDetailModel.EvbenexNorm2;

                EvbenexNorm3 = DailyReportDetailModel.EvbenexNorm3;

                EvbenexNorm4 = DailyReportDetailModel.EvbenexNorm4;

                EvbenexNorm5 = DailyReportDetailModel.EvbenexNorm5;

                FeedRateByDay = DailyReportDetailModel.FeedRateByDay;

                EvbenexNormFeedInTake = DailyReportDetailModel.EvbenexNormFeedInTake;
            }
            catch (Exception ex)
            {
                // Any exception from the request or from the assignments above is passed to the
                // shared exception handler and not rethrown, so the background task and the
                // selection handler never see it.
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                // Runs after success and failure alike, so the busy indicator is cleared after
                // every fetch.
                IsBusy = false;
            }
        }
    }
}
