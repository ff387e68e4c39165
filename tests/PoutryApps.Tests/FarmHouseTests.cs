/*
 * UI tests for the farm-house list and house selection by scanned code. The first drives the
 * create, edit and close-the-lot forms, posts a chicken-in record straight to the API and checks
 * that the list's counts follow after a refresh. The second types codes into the scan page and
 * checks which house the employee list selects.
 */
using Host;
using PoutryApps.Builders;
using PoutryApps.Repository;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutryApps.ViewModels;
using PoutryApps.Views;
using Xunit;

namespace PoutryApps.Tests
{
    public class FarmHouseTests : AppTest
    {
        /// <summary>
        /// Unlike the list-only helpers elsewhere, this matches any line containing the text,
        /// indented or not, and returns its first token.
        /// </summary>
        private string Row(string text) => Screen.Split('\n').First(l => l.Contains(text)).Trim().Split(' ')[0];

        [Fact]
        public async Task Houses_CreateEditAndCloseTheLot_ListFollows()
        {
            await EnterMain();
            await Do("tap 1");
            await Until(() => Current is FarmHouseListView && Screen.Contains("Chuồng A1"));

            var name = "Chuồng T-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Fields 1, 3 and 5 take name, area and height, and 7.1 is a picker choice; the list
            // then shows "name | 120 m2 | 1.5 m".
            await Do("tap 1", $"type 1 {name}", "type 3 120", "type 5 1.5", "tap 7.1", "tap 8");
            Assert.Contains(Alerts, a => a.Contains("Data saved"));
            await Do("back");
            Assert.Contains($"{name} | 120 m2 | 1.5 m", Screen);

            await Do($"tap {Row(name)}", "type 3 150", "tap 8");
            await Until(() => Current is FarmHouseListView && Screen.Contains($"{name} | 150 m2 | 1.5 m | 0 | 0 | 0"));

            var list = (FarmHouseListViewModel)Ui(() => Current.BindingContext);
            var houseGuid = list.FarmHouseList.First(h => h.HouseName == name).HouseGuid;
            // A chicken-in of 500 ten days back, posted straight to the API with the stored user
            // token, so the list's counts must change once refreshed.
            var chickenIn = new Dictionary<string, object> { ["HouseGuid"] = houseGuid, ["TransactionDate"] = DateTime.Today.AddDays(-10), ["NoChickenIn"] = 500 };
            await AppContainer.Resolve<IGenericRepository>().PostAsync(APISettings.BaseUrl, APISettings.ChickenIn, chickenIn, AppContainer.Resolve<ISettingService>().UserTokkenSetting);
            Ui(() => { list.RefreshCommand.Execute(null); return 0; });
            await Until(() => Screen.Contains($"{name} | 150 m2 | 1.5 m | 500 | 0 | 500"));

            await Do($"tap {Row(name)}");
            // The queued "no" declines the close-lot confirmation, so the first "tap 9" leaves the
            // detail page open.
            HostPlatform.Answers.Enqueue("no");
            await Do("tap 9");
            Assert.IsType<FarmHouseDetailView>(Current);
            // Without a queued answer this tap goes through: the list returns to zero counts, and
            // the stored house has no start date and no starting chickens.
            await Do("tap 9");
            await Until(() => Current is FarmHouseListView && Screen.Contains($"{name} | 150 m2 | 1.5 m | 0 | 0 | 0"));
            var stored = (await AppContainer.Resolve<IFarmHouseService>().GetFarmHouseListAsync()).First(h => h.HouseGuid == houseGuid);
            Assert.Null(stored.StartDate);
            Assert.Equal(0, stored.TotalChickenStart);
        }

        [Fact]
        public async Task Scan_PicksTheHouseOfTheCode_UnknownCodeClearsIt()
        {
            await EnterMain();
            await Do("menu", "tap 3.7", "tap 2", "tap 1");
            await Until(() => Current is EmployeeListView && Screen.Contains("Select a house: Chuồng"));

            // Button 3 opens the scan entry. A known house Guid selects that house and is cached
            // as the current house.
            await Do("tap 3", "type 1 b1000000-0000-4000-8000-000000000003", "tap 2");
            await Until(() => Current is EmployeeListView && Screen.Contains("Select a house: Chuồng B1"));
            Assert.Equal("b1000000-0000-4000-8000-000000000003", AppContainer.Resolve<IFarmHouseService>().CachedFarmHouseGuid);

            // A code matching no house leaves the house picker blank.
            await Do("tap 3", "type 1 NOT-A-HOUSE", "tap 2");
            await Until(() => Current is EmployeeListView && Screen.Contains("Select a house: \n"));
        }
    }
}
