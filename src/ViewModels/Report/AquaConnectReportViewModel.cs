/*
 * Shows an aquaculture summary report for one house. The constructor starts loading the farm
 * houses in the background and subscribes to the house-selection event. Each selection fetches the
 * report for the current HouseGuid through the resolved report service. The fetched model becomes
 * the backing store for every bindable property, and each value is then pushed through its setter
 * so the view gets one change notification per field. IsVisible starts false and becomes true only
 * after a fetch has assigned every field, so the report area stays hidden until a house loads.
 * IsBusy is set around each fetch.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using System;
using System.Threading.Tasks;
using PoutryApps.Models.Reports;
using Xamarin.Forms;
using PoutryApps.Services.Data.Reports;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace PoutryApps.ViewModels.Report
{
    public class AquaConnectReportViewModel : PoutryAppViewModel
    {
        private readonly IAquaConnectReportService _aquaConnectReportService;

        /// <summary>
        /// Backing store for all report properties. It starts as an empty model so bindings can
        /// read default values before any house is selected, and each fetch replaces it as a whole.
        /// </summary>
        private AquaConnectReportModel _aquaConnectReport;
        private bool _isVisible;

        public AquaConnectReportViewModel(Page page) : base(page)
        {
            _aquaConnectReportService = AppContainer.Resolve<IAquaConnectReportService>();

            _aquaConnectReport = new AquaConnectReportModel();
            IsVisible = false;

            // Not awaited, so the constructor returns before the houses are loaded. The report
            // itself is fetched only when a house is selected, not here.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
            });

            // Subscribe to Farm House Selection
            OnFarmHouseSelectedHandler += OnFarmHouseSelected;
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            // Starts the fetch without awaiting it. GetAquaConnectReport catches its own
            // exceptions and clears IsBusy in its finally block.
            GetAquaConnectReport().ConfigureAwait(false).GetAwaiter();
        }

        public double StockingDensity
        {
            get { return _aquaConnectReport.StockingDensity; }
            set
            {
                _aquaConnectReport.StockingDensity = value;
                OnPropertyChanged();
            }
        }
        public int CulturePeriod
        {
            get { return _aquaConnectReport.CulturePeriod; }
            set
            {
                _aquaConnectReport.CulturePeriod = value;
                OnPropertyChanged();
            }

        }
        public double Production
        {
            get { return _aquaConnectReport.Production; }
            set
            {
                _aquaConnectReport.Production = value;
                OnPropertyChanged();
            }

        }
        public double AverageDailyGrowth
        {
            get { return _aquaConnectReport.AverageDailyGrowth; }
            set
            {
                _aquaConnectReport.AverageDailyGrowth = value;
                OnPropertyChanged();
            }

        }
        public double SurvivalRate
        {
            get { return _aquaConnectReport.SurvivalRate; }
            set
            {
                _aquaConnectReport.SurvivalRate = value;
                OnPropertyChanged();
            }

        }
        public double TotalOfFeed
        {
            get { return _aquaConnectReport.TotalOfFeed; }
            set
            {
                _aquaConnectReport.TotalOfFeed = value;
                OnPropertyChanged();
            }

        }
        public double FCR
        {
            get { return _aquaConnectReport.FCR; }
            set
            {
                _aquaConnectReport.FCR = value;
                OnPropertyChanged();
            }

        }
        public double FCRFingerling
        {
            get { return _aquaConnectReport.FCRFingerling; }
            set
            {
                _aquaConnectReport.FCRFingerling = value;
                OnPropertyChanged();
            }

        }
        public decimal FeedCost
        {
            get { return _aquaConnectReport.FeedCost; }
            set
            {
                _aquaConnectReport.FeedCost = value;
                OnPropertyChanged();
            }

        }
        public decimal PostLarvaeCost
        {
            get { return _aquaConnectReport.PostLarvaeCost; }
            set
            {
                _aquaConnectReport.PostLarvaeCost = value;
                OnPropertyChanged();
            }

        }
        /// <summary>
        /// Bound as TotalOfWeight but backed by the model's TotalWeightOfHarvesting.
        /// </summary>
        public double TotalOfWeight
        {
            get { return _aquaConnectReport.TotalWeightOfHarvesting; }
            set
            {
                _aquaConnectReport.TotalWeightOfHarvesting = value;
                OnPropertyChanged();
            }

        }
        public decimal TotalRevenue
        {
            get { return _aquaConnectReport.TotalRevenue; }
            set
            {
                _aquaConnectReport.TotalRevenue = value;
                OnPropertyChanged();
            }

        }
        public decimal TotalInvestment
        {
            get { return _aquaConnectReport.TotalInvestment; }
            set
            {
                _aquaConnectReport.TotalInvestment = value;
                OnPropertyChanged();
            }

        }
        public decimal ProductionCost
        {
            get { return _aquaConnectReport.ProductionCost; }
            set
            {
                _aquaConnectReport.ProductionCost = value;
                OnPropertyChanged();
            }

        }
        public decimal Profit
        {
            get { return _aquaConnectReport.Profit; }
            set
            {
                _aquaConnectReport.Profit = value;
                OnPropertyChanged();
            }

        }
        public decimal ProfitPerkg
        {
            get { return _aquaConnectReport.ProfitPerkg; }
            set
            {
                _aquaConnectReport.ProfitPerkg = value;
                OnPropertyChanged();
            }

        }
        /// <summary>
        /// Kept outside the model, so it survives the model being replaced on each fetch.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; OnPropertyChanged(); }
        }

        private async Task GetAquaConnectReport()
        {
            try
            {
                IsBusy = true;

                // The backing model is replaced before the assignments below. Each following line
                // reads a field and writes it back into that same model; the round trip exists for
                // the PropertyChanged each setter raises.
                _aquaConnectReport = await _aquaConnectReportService.GetReportByFarmHouseGuid(HouseGuid);

                StockingDensity = _aquaConnectReport.StockingDensity;

                CulturePeriod = (int)_aquaConnectReport.CulturePeriod;

                Production = _aquaConnectReport.Production;

                AverageDailyGrowth = (double)_aquaConnectReport.AverageDailyGrowth;

                // This is the one assignment that changes a value: the fraction is scaled to a
                // percentage and written back into the model, so 0.85 becomes 85. Any later read
                // of the model's SurvivalRate sees the scaled value.
                SurvivalRate = (double)_aquaConnectReport.SurvivalRate * 100d;

                TotalOfFeed = (double)_aquaConnectReport.TotalOfFeed;

                FCR = (double)_aquaConnectReport.FCR;

                FCRFingerling = (double)_aquaConnectReport.FCRFingerling;

                FeedCost = (decimal)_aquaConnectReport.FeedCost;

                PostLarvaeCost = (decimal)_aquaConnectReport.PostLarvaeCost;

                TotalOfWeight = (double)_aquaConnectReport.TotalWeightOfHarvesting;

                TotalRevenue = (decimal)_aquaConnectReport.TotalRevenue;

                TotalInvestment = (decimal)_aquaConnectReport.TotalInvestment;

                ProductionCost = (decimal)_aquaConnectReport.ProductionCost;

                Profit = (decimal)_aquaConnectReport.Profit;

                ProfitPerkg = (decimal)_aquaConnectReport.ProfitPerkg;

                // Reached only if the fetch and every assignment above finished without throwing.
                // After a failure the previous visibility is kept.
                IsVisible = true;

            }
            catch (Exception ex)
            {
                // Failures from the service call or the assignments go to the shared exception
                // handler and are not rethrown, so the caller that did not await never sees them.
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;

            }
        }

    }

}
