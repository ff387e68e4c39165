/*
 * Drives the app end to end to check that each entry on the Reports menu derives its figures from
 * the records entered for a house. Each test first seeds a new house through the resolved
 * services, then opens a report through the side menu and reads the resulting view model and the
 * rendered screen text. Every test then enters further records, or closes the lot, and reopens or
 * reloads the report to show that the figures follow. The helpers share the static start day, so a
 * record's day number equals the chicks' age in days.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Models.Reports;
using PoutryApps.Services.Data;
using PoutryApps.Services.Data.Reports;
using PoutryApps.Services.General;
using PoutryApps.ViewModels.Feed.FeedReport;
using PoutryApps.ViewModels.Report;
using PoutryApps.Views;
using PoutryApps.Views.Feed.FeedReport;
using PoutryApps.Views.Reports;
using Xamarin.Forms;
using Xunit;

namespace PoutryApps.Tests
{
    /// <summary>
    /// Each test enters its records for a house of its own (500 m2, 5000 chicks of 40 g placed 30 days ago for
    /// 40,000,000) and reads the report from the Reports menu.
    /// </summary>
    public class ReportTests : AppTest
    {
        private static readonly DateTime Start = DateTime.Today.AddDays(-30);

        /// <summary>
        /// Services come from the app's own container, so records entered here are the ones the
        /// report pages later read.
        /// </summary>
        private static T Svc<T>() => AppContainer.Resolve<T>();

        private static DateTime Day(int dayOld) => Start.AddDays(dayOld);

        /// <summary>
        /// The binding context is read on the UI thread, so each poll sees the page that is
        /// currently shown.
        /// </summary>
        private static object Vm => Ui(() => Current.BindingContext);

        /// <summary>Enters main, creates the house with its chicks and makes it the current house.</summary>
        private async Task<string> NewHouse()
        {
            await EnterMain();
            // A random name keeps each test's house distinct from the seeded houses and from other
            // runs, both in the picker and on screen.
            var house = (await Svc<IFarmHouseService>().CreateFarmHouseAsync(new FarmHouseModel { HouseName = "R" + Guid.NewGuid().ToString("N").Substring(0, 8), Area = 500 })).Guid;
            await Svc<IChickenInService>().CreateChickenInAsync(new ChickenInModel { HouseGuid = house, NoChickenIn = 5000, TransactionDate = Start, TotalPriceOfFingerling = 40000000, WeightOfFingerling = 40 });
            // Setting the cached house makes it the one the report pages show when they open.
            Svc<IFarmHouseService>().CachedFarmHouseGuid = house;
            return house;
        }

        private static async Task<FeedModel> NewFeed(decimal price = 0)
        {
            // The random feed code keeps the screen rows of this test's feeds apart from any other
            // feed.
            var feed = new FeedModel { FeedCode = "F" + Guid.NewGuid().ToString("N").Substring(0, 6), FeedName = "Report feed" };
            feed.Guid = (await Svc<IFeedService>().CreateFeedAsync(feed)).Guid;
            // The farm's price standard supplies the price per kg behind the summary's feed cost,
            // for example 3000 kg at 10000 gives 30,000,000.
            await Svc<IFeedPriceStandardService>().CreateFeedPriceStandardAsync(new FeedPriceStandardModel { FarmGuid = Svc<ISettingService>().FarmGuidSetting, FeedGuid = feed.Guid, FeedPrice = price });
            return feed;
        }

        private static Task FeedOut(string house, FeedModel feed, double kg, DateTime day) =>
            Svc<IFeedOutService>().CreateFeedOutAsync(new FeedOutModel { HouseGuid = house, FeedGuid = feed.Guid, FeedCode = feed.FeedCode, TotalWeight = kg, EventDate = day });

        private static Task Removal(string house, int dead, int removed, DateTime day) =>
            Svc<IChickenRemovalService>().CreateChickenRemovalAsync(new ChickenRemovalModel { HouseGuid = house, NoOfDead = dead, NoOfRemoval = removed, TransactionDate = day, HandlingDate = day, RemovalMethodId = 1 });

        private static Task Weighing(string house, double kg, DateTime day) =>
            Svc<IChickenWeightService>().CreateChickenWeightAsync(new ChickenWeightModel { HouseGuid = house, AvgWeight = kg, EventDate = day });

        private static Task<PoutrySharedViewModels.Dto.ChickenSoldDto> Sale(string house, int quantity, double kg, decimal revenue) =>
            Svc<IChickenSoldService>().CreateChickenSoldAsync(new ChickenSoldModel { HouseGuid = house, TotalQuantity = quantity, TotalWeightOfType1 = kg, TotalRevenue = revenue, TransactionDate = DateTime.Today });

        /// <summary>Opens the report menu from the side menu and taps its button.</summary>
        private async Task OpenReport(int button)
        {
            // The tap after the wait only lands once the report menu is showing; without the wait
            // it could hit the page that is still visible.
            await Do("menu", "tap 3.3");
            await Until(() => Current is ReportMenu);
            await Do("tap " + button);
        }

        /// <summary>The "1.i" number of a house in the page's house picker.</summary>
        private string HouseItem(string name) => Screen.Split('\n').First(l => l.StartsWith("    1.") && l.EndsWith(" " + name)).Trim().Split(' ')[0];

        private async Task<AquaConnectReportViewModel> OpenSummary()
        {
            await OpenReport(1);
            await Until(() => Vm is AquaConnectReportViewModel { IsVisible: true });
            return (AquaConnectReportViewModel)Vm;
        }

        [Fact]
        public async Task SummaryReport_FiguresFollowFromTheLotsRecords()
        {
            var house = await NewHouse();
            var feed = await NewFeed(10000);
            await FeedOut(house, feed, 3000, Day(20));
            await Sale(house, 1000, 2500, 75000000);
            await Svc<IExpenseTransactionService>().CreateExpenseTransactionAsync(new ExpenseTransactionModel { FarmHouseGuid = house, TotalCost = 2000000 });

            var vm = await OpenSummary();
            // Worked: density 5000/500 = 10 birds per m2, production 2500 kg/500 = 5, daily growth
            // (2500 g per bird − 40 g)/30 days = 82 g, and survival 1000 sold of 5000 = 20%.
            Assert.Equal((10d, 30, 5d, 82d, 20d), (vm.StockingDensity, vm.CulturePeriod, vm.Production, vm.AverageDailyGrowth, vm.SurvivalRate));
            // FCR is feed over weight sold: 3000/2500 = 1.2.
            Assert.Equal((3000d, 1.2, 1.2, 2500d), (vm.TotalOfFeed, vm.FCR, vm.FCRFingerling, vm.TotalOfWeight));
            // Investment is feed 30M + chicks 40M + expense 2M = 72M. Production cost is 72M/2500
            // = 28800 per kg, profit is 75M − 72M = 3M, and profit per kg is 3M/2500 = 1200.
            Assert.Equal(new[] { 30000000m, 40000000m, 75000000m, 72000000m, 28800m, 3000000m, 1200m },
                new[] { vm.FeedCost, vm.PostLarvaeCost, vm.TotalRevenue, vm.TotalInvestment, vm.ProductionCost, vm.Profit, vm.ProfitPerkg });
            Assert.Contains("[28] Label: 72000000", Screen);

            await FeedOut(house, feed, 500, Day(25));
            // The report is reopened so that a new view model reads the extra feed; the 35M feed
            // cost gives an investment of 77M and a profit of −2M.
            await Do("back");
            vm = await OpenSummary();
            Assert.Equal((3500d, 1.4, -2000000m), (vm.TotalOfFeed, vm.FCR, vm.Profit));
        }

        [Fact]
        public async Task FeedReport_SumsEachFeedUsedByTheHouse()
        {
            var house = await NewHouse();
            FeedModel a = await NewFeed(), b = await NewFeed();
            await FeedOut(house, a, 300, Day(5));
            await FeedOut(house, a, 200, Day(6));
            await FeedOut(house, b, 100, Day(6));

            await OpenReport(2);
            // Feed a is 300 + 200 = 500 and feed b is 100, so the total is 600; each code gets a
            // single summed row.
            await Until(() => Vm is FeedReportViewModel { TotalOfWeight: 600 });
            Assert.Contains($"{a.FeedCode} | Report feed | 500", Screen);
            Assert.Contains($"{b.FeedCode} | Report feed | 100", Screen);

            await FeedOut(house, b, 50, Day(7));
            // Button 2 reloads the report, so b's extra 50 kg shows as 150 with a total of 650.
            await Do("tap 2");
            await Until(() => Vm is FeedReportViewModel { TotalOfWeight: 650 });
            Assert.Contains($"{b.FeedCode} | Report feed | 150", Screen);
        }

        [Fact]
        public async Task FcrReport_OneRowPerWeighing_FromFeedUsedAndBirdsAlive()
        {
            var house = await NewHouse();
            var feed = await NewFeed();
            await FeedOut(house, feed, 1000, Day(10));
            await FeedOut(house, feed, 9000, Day(20));
            await Weighing(house, 0.6, Day(14));

            await OpenReport(3);
            await Until(() => Vm is FCRReportViewModel { FCRReports.Count: 1 });
            var row = Ui(() => ((FCRReportViewModel)Vm).FCRReports[0]);
            // Day 14: growth (600 − 40)/14 = 40 g. Only the 1000 kg given by day 14 counts,
            // against 5000 birds × 0.6 kg = 3000 kg live weight, so FCR = 0.3333.
            Assert.Equal((14, 40d, 0.3333), (row.DayOld, row.AverageDailyGrowth, row.FCR));

            // The 500 birds lost on day 12 lower the day-14 row as well: 1000/(4500 × 0.6) =
            // 0.3704.
            await Removal(house, 400, 100, Day(12));
            await Weighing(house, 1.0, Day(21));
            await Do("tap 2");
            await Until(() => Vm is FCRReportViewModel { FCRReports.Count: 2 });
            var rows = Ui(() => ((FCRReportViewModel)Vm).FCRReports.Select(r => (r.DayOld, r.AverageDailyGrowth, r.FCR)).ToList());
            // Day 21: growth (1000 − 40)/21 = 45.7143 g and FCR 10000/(4500 × 1.0) = 2.2222.
            Assert.Equal(new[] { (14, 40d, 0.3704), (21, 45.7143, 2.2222) }, rows);
        }

        [Fact]
        public async Task DailyReport_ListsTheDaysRatesPerHouse_RowOpensTheHousesDetail()
        {
            var house = await NewHouse();
            var feed = await NewFeed();
            await Removal(house, 40, 10, Day(29));
            await FeedOut(house, feed, 400, Day(29));
            await Weighing(house, 0.2, Day(7));

            await OpenReport(4);
            // The date picker is set to day 29 before button 2 loads the list for that day.
            await Do("date 1 " + Day(29).ToString("yyyy-MM-dd"), "tap 2");
            var list = (DailyReportListViewModel)Vm;
            await Until(() => list.ListDailyReport.Any(r => r.HouseGuid == house && r.ChickenRemovals == 1));
            var row = Ui(() => list.ListDailyReport.Single(r => r.HouseGuid == house));
            // Removals 50 of 5000 give 1%. Feed 400 kg over 5000 birds gives 80 g each, so the
            // rate divides by 5000 even though 4950 birds remain.
            Assert.Equal((1d, 80d, Color.FromRgb(205, 51, 51)), (row.ChickenRemovals, row.ChickenFeedInTakes, row.SetColor));

            // List rows are tapped as "3.n" with n counted from 1, hence the index plus one.
            await Do($"tap 3.{Ui(() => list.ListDailyReport.IndexOf(row)) + 1}");
            await Until(() => Vm is DailyReportDetailFarmHouseViewModel { AgeDay: 29, FeedRateByDay: 80 });
            var detail = (DailyReportDetailFarmHouseViewModel)Vm;
            Assert.Equal(((DateTime?)Start, 1d, 1d), (detail.ArrivalDate, detail.ChickenRemovelsByDay, detail.TotalChickenRemovel));
            // The day-7 weighing of 0.2 kg shows as 200 g for the first week; week two has no
            // weighing and stays 0.
            Assert.Equal((200d, 190d, 0d, 175), (detail.Bw1stWeek, detail.EvbenexNorm1, detail.Bw2stWeek, detail.EvbenexNormFeedInTake));

            // Another house picked on the page shows that house's figures.
            await Do($"tap {HouseItem("Chuồng A1")}");
            // The wait also needs the page to be idle and the age to have changed, so that stale
            // figures from the first house cannot satisfy it.
            await Until(() => !detail.IsBusy && detail.AgeDay != 29 && Screen.Contains("Label: Chuồng A1"));

            await FeedOut(house, feed, 99.5, Day(29));
            await Do("back", "tap 2");
            // The extra 99.5 kg raises the day's 499.5 kg to 99.9 g per bird over the same 5000.
            await Until(() => list.ListDailyReport.Single(r => r.HouseGuid == house).ChickenFeedInTakes == 99.9);
        }

        [Fact]
        public async Task VaccineScheduleReport_DoseIsDoneOnceUsed_OverdueWhenPast_UpcomingOtherwise()
        {
            const string newcastle = "d1000000-0000-4000-8000-000000000001", gumboro = "d1000000-0000-4000-8000-000000000002";
            var house = await NewHouse();
            var schedules = Svc<IVaccineScheduleService>();
            var farm = Svc<ISettingService>().FarmGuidSetting;
            await schedules.CreateVaccineScheduleAsync(new VaccineScheduleModel { FarmGuid = farm, ListHouseGuid = new List<string> { house }, DayOld = 7, MedicationGuid1 = newcastle, MedicationGuid2 = gumboro });
            await schedules.CreateVaccineScheduleAsync(new VaccineScheduleModel { FarmGuid = farm, ListHouseGuid = new List<string> { house }, DayOld = 40, MedicationGuid1 = newcastle });

            await OpenReport(5);
            await Until(() => Vm is VaccineScheduleReportViewModel { VaccineScheduleModels.Count: 2 });
            // The day-7 doses are past with no use recorded, so both show Overdue; day 40 lies
            // ahead of today, so it shows Upcoming.
            Assert.Contains($"{Day(7):dd/MM/yyyy} | Vaccine name | Status | Vắc-xin Newcastle (ND-IB) | Vắc-xin Gumboro | Overdue | Overdue", Screen);
            Assert.Contains($"{Day(40):dd/MM/yyyy} | Vaccine name | Status | Vắc-xin Newcastle (ND-IB) | Upcoming", Screen);

            var lot = await Svc<IMedicationLotService>().CreateMedicationLotAsync(new MedicationLotModel { LotNumber = Guid.NewGuid().ToString("N"), MedicationGuid = newcastle });
            // Using a lot of the first medication after its due day marks that dose done, while
            // the second medication on the same row stays overdue.
            await Svc<IMedicationUseService>().CreateMedicationUseAsync(new MedicationUseModel { HouseGuid = house, MedicationLotGuid = lot.Guid, EventDate = Day(8) });
            await Do("back", "tap 5");
            await Until(() => Vm is VaccineScheduleReportViewModel { VaccineScheduleModels.Count: 2 });
            var statuses = Ui(() => ((VaccineScheduleReportViewModel)Vm).VaccineScheduleModels.Select(v => (v.IsStatus1, v.IsStatus2)).ToList());
            // The codes match the screen: 1 is Done, 2 is Overdue, 3 is Upcoming, and 0 is a row
            // with no second medication.
            Assert.Equal(new[] { (1, 2), (3, 0) }, statuses);
            Assert.Contains("Vắc-xin Gumboro | Done | Overdue", Screen);

            // Another house picked on the page shows that house's schedule.
            await Do($"tap {HouseItem("Chuồng A1")}");
            await Until(() => Vm is VaccineScheduleReportViewModel { IsBusy: false, HouseGuid: "b1000000-0000-4000-8000-000000000001" } && !Screen.Contains($"{Day(40):dd/MM/yyyy}"));
        }

        [Fact]
        public async Task Reports_CountOnlyTheOpenLotAndKeptSales_FcrHiddenForSale()
        {
            var house = await NewHouse();
            await Sale(house, 1000, 2500, 75000000);
            var rejected = await Sale(house, 1500, 3000, 90000000);
            await Svc<IChickenSoldConfirmationService>().RejectChickenSold(rejected.Guid);

            var vm = await OpenSummary();
            // The rejected sale of 1500 birds is left out, so survival stays 1000/5000 = 20% and
            // weight and revenue come from the kept sale alone.
            Assert.Equal((20d, 2500d, 75000000m), (vm.SurvivalRate, vm.TotalOfWeight, vm.TotalRevenue));

            await Svc<IFarmHouseService>().CloseChickenLotAsync(house);
            await Do("back");
            vm = await OpenSummary();
            // Once the lot is closed, the house has no open lot for the summary to draw from, so
            // these figures read zero.
            Assert.Equal((0d, 0, 0d, 0m), (vm.StockingDensity, vm.CulturePeriod, vm.TotalOfWeight, vm.TotalInvestment));

            await Do("menu", "tap 3.8");
            await Until(() => Current is LoginView);
            await EnterMain("sale", "sale123");
            await Do("menu", "tap 3.3");
            await Until(() => Current is ReportMenu);
            // Signed in as the sale user, the menu still opens but does not list the FCR report.
            Assert.DoesNotContain("FCR report", Screen);
        }
    }
}
