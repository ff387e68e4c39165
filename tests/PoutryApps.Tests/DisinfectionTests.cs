/*
 * End-to-end UI tests for the disinfection and house-cleaning screens. Each test enters the main
 * page and opens a menu entry through the poultry home page. It then drives the forms with
 * scripted "tap", "type", "date", "toggle" and "back" commands and checks the page's text dump and
 * the alerts raised. Fixtures such as disinfectants and lots are created straight through resolved
 * services before any navigation, so pickers already offer them. Rows are found by their text
 * rather than their position, and random name suffixes keep records from other runs out of the
 * checks. Most tests create two records, edit one, delete the other, then refresh from the server;
 * some switch to the second farm to check that data stays with its farm.
 */
using PoutryApps.Builders;
using PoutryApps.Enumerations;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.ViewModels;
using PoutryApps.Views;
using PoutrySharedViewModels.Languages;
using Xamarin.Forms;
using Xunit;

namespace PoutryApps.Tests
{
    public class DisinfectionTests : AppTest
    {
        #region Helpers

        /// <summary>
        /// Houses used when records are created directly through services. HouseA2 is a different
        /// house of the same farm, so its earlier uses test that prefilling looks across the farm.
        /// HouseA1 is the house whose clean records are read back at the end.
        /// </summary>
        private const string HouseA1 = "b1000000-0000-4000-8000-000000000001";
        private const string HouseA2 = "b1000000-0000-4000-8000-000000000002";
        /// <summary>
        /// Tile numbers on the poultry home page passed to OpenMenu. Within Disinfection, entries 1
        /// to 5 lead to the disinfectant, lot, use, change and enter-house lists. Within
        /// HouseCleaning, entries 1 and 2 lead to house cleaning and water-line cleaning.
        /// </summary>
        private const int Disinfection = 5, HouseCleaning = 3;

        /// <summary>
        /// Appends the first six hex characters of a new Guid, so Unique("Dis") gives "Dis " plus
        /// six hex digits. Names left by earlier runs then never satisfy the Contains and
        /// DoesNotContain checks.
        /// </summary>
        private static string Unique(string prefix) => prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>Side menu -> poultry home -> a menu tile -> one of its entries.</summary>
        private async Task OpenMenu(int tile, int entry)
        {
            // Every call starts from the side menu, so it works from any page, including a create
            // form left open.
            await Do("menu");
            // Finds the home entry's row by target page type and menu item type instead of a fixed
            // position. FindIndex is zero-based and the "3.n" tap numbers start at 1, hence the
            // added 1; an index of 2 becomes "tap 3.3".
            var row = Ui(() => ((MasterNavigationMenu)Current.BindingContext).MasterNavigationItems.ToList()
                .FindIndex(m => m.Target == typeof(HomePage) && m.MenuItemType == MenuItemType.Normal)) + 1;
            await Do($"tap 3.{row}");
            // The tile and entry numbers only mean something once HomePage is showing, so the taps
            // wait for it.
            await Until(() => Current is HomePage);
            await Do($"tap {tile}", $"tap {entry}");
        }

        /// <summary>
        /// Depth-first search over logical children that returns the element itself when it is a
        /// ListView, else the first ListView found below it. It returns null when the subtree has
        /// none.
        /// </summary>
        private static ListView List(Element e) => e as ListView ?? ((IElementController)e).LogicalChildren.Select(List).FirstOrDefault(l => l != null);

        /// <summary>Pull-to-refresh on the page's list: it reloads from the server.</summary>
        private static async Task Refresh()
        {
            // SendRefreshing raises the refresh as a pull gesture would, so the list reloads from
            // the server. The lambda returns 0 only to give Ui a result, and Idle then waits for
            // the reload to finish.
            Ui(() => { ((IListViewController)List(Current)).SendRefreshing(); return 0; });
            await Idle();
        }

        /// <summary>The "n.i" number of the first list row or picker item that shows all the texts.</summary>
        private string Row(params string[] texts) =>
            Screen.Split('\n').First(l => l.StartsWith("    ") && texts.All(l.Contains)).Trim().Split(' ')[0];

        /// <summary>Side menu -> Farm -> the shrimp farm (the second row) and its first house.</summary>
        private async Task SwitchFarm()
        {
            await Do("menu", "tap 3.2");
            // Waits until the farm page shows the shrimp farm as item 2.2, so PickFarm runs
            // against a loaded farm list.
            await Until(() => Current is Views.Farm.FarmView && Screen.Contains("2.2 Farm name | Trại tôm Cần Giờ"));
            await PickFarm(farm: 2);
        }

        /// <summary>
        /// Counts every alert so far that carries the saved message, so the tests compare it with
        /// how many saves they have made. Failed saves raise other alerts and leave it unchanged.
        /// </summary>
        private int Saved => Alerts.Count(a => a.Contains(SharedResources.str_DataSaved));

        /// <summary>A new disinfectant and one lot of it; returns the lot.</summary>
        private static async Task<DisinfectantLotModel> CreateLot(string disinfectant, string lotNumber)
        {
            // The disinfectant must exist first, because the lot refers to it through the Guid of
            // the returned dto.
            var dto = await AppContainer.Resolve<IDisinfectantService>().CreateDisinfectantAsync(new DisinfectantModel { DisinfectantName = disinfectant });
            var lot = new DisinfectantLotModel { LotNumber = lotNumber, DisinfectantGuid = dto.Guid, DisinfectantName = disinfectant };
            // Writes the server's Guid back onto the lot, so the caller can later edit that same
            // lot through the service.
            lot.Guid = (await AppContainer.Resolve<IDisinfectantLotService>().CreateDisinfectantLotAsync(lot)).Guid;
            return lot;
        }

        #endregion

        [Fact]
        public async Task Disinfectant_CreateTwoEditOneDeleteOne()
        {
            var first = Unique("Dis");
            var second = Unique("Dis");
            await EnterMain();
            await OpenMenu(Disinfection, 1);
            await Until(() => Current is DisinfectantListView);

            // The create form stays open after each save, so both records are entered on it and
            // only the later "back" returns to the list. Field 1 is the name and 5 the save
            // button.
            await Do("tap 1");
            foreach (var name in new[] { first, second })
                await Do("type 1 " + name, "type 2 Glutaraldehyde", "type 3 1%", "type 4 CID", "tap 5");
            Assert.Equal(2, Saved);
            await Do("back");
            await Until(() => Screen.Contains(first) && Screen.Contains(second));

            // The tap goes to the row showing the first name, wherever the list put it.
            await Do("tap " + Row(first));
            Assert.Contains("Editor Active ingredient: Glutaraldehyde", Screen);
            // Renaming with an added "x" lets the list wait tell the edited row apart from the old
            // name.
            await Do("type 1 " + first + "x", "tap 5");
            await Until(() => Current is DisinfectantListView && Screen.Contains(first + "x"));
            // On the detail form 6 is delete, and the wait ends once the second name has left the
            // list.
            await Do("tap " + Row(second), "tap 6");
            await Until(() => Current is DisinfectantListView && !Screen.Contains(second));

            // After a refresh the list comes from the server, so these checks prove the edit and
            // the delete were stored.
            await Refresh();
            Assert.Contains(first + "x", Screen);
            Assert.DoesNotContain(second, Screen);

            // Another farm lists its own disinfectants.
            await SwitchFarm();
            await OpenMenu(Disinfection, 1);
            // Also waits for IsBusy to clear; otherwise DoesNotContain could pass on a list that
            // has not loaded yet.
            await Until(() => Current is DisinfectantListView && !((BaseViewModel)Current.BindingContext).IsBusy);
            Assert.DoesNotContain(first, Screen);
        }

        [Fact]
        public async Task DisinfectantLot_CreateTwoEditOneDeleteOne()
        {
            var disinfectant = Unique("Dis");
            var first = Unique("LOT");
            var second = Unique("LOT");
            await EnterMain();
            // Created through the service before the lot list opens, so the lot form's picker
            // offers this disinfectant.
            await AppContainer.Resolve<IDisinfectantService>().CreateDisinfectantAsync(new DisinfectantModel { DisinfectantName = disinfectant });
            await OpenMenu(Disinfection, 2);
            await Until(() => Current is DisinfectantLotListView);

            await Do("tap 1");
            foreach (var lot in new[] { first, second })
                await Do("tap " + Row(disinfectant), "type 2 " + lot, "tap 3");
            Assert.Equal(2, Saved);
            await Do("back");
            // List rows read "disinfectant | lot number".
            await Until(() => Screen.Contains(disinfectant + " | " + first) && Screen.Contains(disinfectant + " | " + second));

            await Do("tap " + Row(first));
            Assert.IsType<DisinfectantLotDetailView>(Current);
            // "toggle 3" flips the detail form's switch, and after the refresh the re-opened lot
            // must show it on.
            await Do("type 2 " + first + "x", "toggle 3", "tap 5");
            await Until(() => Current is DisinfectantLotListView && Screen.Contains(first + "x"));
            await Do("tap " + Row(second), "tap 6");
            await Until(() => Current is DisinfectantLotListView && !Screen.Contains(second));

            await Refresh();
            Assert.DoesNotContain(second, Screen);
            await Do("tap " + Row(first + "x"));
            Assert.Contains("Switch: on", Screen);

            // On another farm the lot form doesn't offer this farm's disinfectants.
            await SwitchFarm();
            await OpenMenu(Disinfection, 2);
            await Until(() => Current is DisinfectantLotListView);
            // The create form's picker lists only the current farm's disinfectants, so the first
            // farm's name must be absent.
            await Do("tap 1");
            Assert.IsType<DisinfectantLotCreateView>(Current);
            Assert.DoesNotContain(disinfectant, Screen);
        }

        [Fact]
        public async Task DisinfectantUse_CreateTwoEditOneDeleteOne()
        {
            var disinfectant = Unique("Dis");
            var lot = Unique("LOT");
            await EnterMain();
            await CreateLot(disinfectant, lot);
            await OpenMenu(Disinfection, 3);
            await Until(() => Current is DisinfectantUseListView);

            await Do("tap 1");
            // Waiting for the disinfectant's text makes sure the lot picker has loaded before a
            // row is tapped.
            await Until(() => Current is DisinfectantUseCreateView && Screen.Contains(disinfectant));
            foreach (var target in new[] { "5.1", "5.2" })
                await Do("date 4 2024-05-01", "tap " + target, "tap " + Row(disinfectant), "type 8 200ml/10L", "tap 14");
            Assert.Equal(2, Saved);
            await Do("back");
            // The typed date 2024-05-01 is listed as 01/05/2024. Targets 5.1 and 5.2 show as
            // "House floor" and "Surrounding area".
            var row = $"{disinfectant} | Lot number: {lot} | Date used: 01/05/2024 | Target: ";
            await Until(() => Screen.Contains(row + "House floor") && Screen.Contains(row + "Surrounding area"));

            await Do("tap " + Row(row + "House floor"));
            Assert.Contains("Dosage: 200ml/10L", Screen);
            // The detail form numbers its fields differently: date 2, dosage 6, save 12 and,
            // below, delete 13.
            await Do("date 2 2024-05-03", "type 6 150ml/10L", "tap 12");
            await Until(() => Current is DisinfectantUseListView && Screen.Contains("Date used: 03/05/2024 | Target: House floor"));
            await Do("tap " + Row(row + "Surrounding area"), "tap 13");
            await Until(() => Current is DisinfectantUseListView && !Screen.Contains(row + "Surrounding area"));

            await Refresh();
            Assert.DoesNotContain(row + "Surrounding area", Screen);
            // After the refresh the edited row is found by its lot and its new date, 03/05/2024.
            await Do("tap " + Row(lot, "03/05/2024"));
            Assert.Contains("Dosage: 150ml/10L", Screen);
        }

        [Fact]
        public async Task DisinfectantUse_NewUseIsPrefilledFromTheTargetsLastUseInTheFarm_EditIsNot()
        {
            var old = Unique("Dis");
            var other = Unique("Dis");
            await EnterMain();
            var oldLot = await CreateLot(old, Unique("LOT"));
            var otherLot = await CreateLot(other, Unique("LOT"));
            var uses = AppContainer.Resolve<IDisinfectantUseService>();
            // Earlier uses in another house of the farm: target 4 with the old lot, target 1 with the other lot.
            await uses.CreateDisinfectantUseAsync(new DisinfectantUseModel(HouseA2) { DisinfectantLotGuid = oldLot.Guid, DisinfectionTagertId = 4, Dosing = "4ml/L", EventDate = DateTime.Now.AddDays(-1) });
            // Target 1's last use has the other lot and "9ml/L", which must not reach the edit
            // form below.
            await uses.CreateDisinfectantUseAsync(new DisinfectantUseModel(HouseA2) { DisinfectantLotGuid = otherLot.Guid, DisinfectionTagertId = 1, Dosing = "9ml/L" });
            await OpenMenu(Disinfection, 3);
            await Until(() => Current is DisinfectantUseListView);
            await Do("tap 1");
            // Waiting for the other disinfectant's name makes sure the lot picker has loaded.
            await Until(() => Current is DisinfectantUseCreateView && Screen.Contains(other));

            // A target with no earlier use brings nothing; one used before brings its lot and dosing.
            await Do("tap 5.3", "tap 14");
            Assert.Contains(SharedResources.str_DisinfectantEmpty, Alerts.Last());
            Assert.Contains("[7] Label: Lot number: \n", Screen);
            // Target 5.4 has an earlier use, so choosing it fills the old disinfectant, its lot
            // number and "4ml/L".
            await Do("tap 5.4");
            Assert.Contains("Select a disinfectant: " + old + "\n", Screen);
            Assert.Contains("Lot number: " + oldLot.LotNumber, Screen);
            Assert.Contains("Entry Dosage: 4ml/L", Screen);
            await Do("date 4 2024-04-01", "tap 14");
            // One save, because the failed attempt raised a different alert.
            Assert.Equal(1, Saved);

            // Editing keeps the record's own lot and dosing when the target changes.
            await Do("back");
            await Do("tap " + Row(oldLot.LotNumber, "01/04/2024"));
            Assert.IsType<DisinfectantUseDetailView>(Current);
            // On an existing record, switching to target 5.1 must leave the record's own lot and
            // dosage in place, not the other lot's "9ml/L".
            await Do("tap 5.1");
            Assert.Contains("Lot number: " + oldLot.LotNumber, Screen);
            Assert.Contains("Entry Dosage: 4ml/L", Screen);
        }

        [Fact]
        public async Task DisinfectantChange_CreateTwoEditOneDeleteOne()
        {
            var disinfectant = Unique("Dis");
            var lot = Unique("LOT");
            await EnterMain();
            await CreateLot(disinfectant, lot);
            await OpenMenu(Disinfection, 4);
            await Until(() => Current is DisinfectantChangeListView);

            await Do("tap 1");
            await Until(() => Current is DisinfectantChangeCreateView && Screen.Contains(disinfectant));
            foreach (var day in new[] { "2024-06-01", "2024-06-02" })
                await Do("date 4 " + day, "tap " + Row(disinfectant), "tap 9");
            Assert.Equal(2, Saved);
            await Do("back");
            var row = $"{disinfectant} | Lot number: {lot} | Change date: ";
            await Until(() => Screen.Contains(row + "01/06/2024") && Screen.Contains(row + "02/06/2024"));

            await Do("tap " + Row(row + "01/06/2024"));
            // A new change record stores the switch as off; the edit below turns it on with
            // "toggle 4" and saves with 8.
            Assert.Contains("Switch: off", Screen);
            await Do("date 3 2024-06-03", "toggle 4", "tap 8");
            await Until(() => Current is DisinfectantChangeListView && Screen.Contains(row + "03/06/2024"));
            // On the detail form 9 is delete, though it was save on the create form.
            await Do("tap " + Row(row + "02/06/2024"), "tap 9");
            await Until(() => Current is DisinfectantChangeListView && !Screen.Contains(row + "02/06/2024"));

            await Refresh();
            Assert.DoesNotContain(row + "02/06/2024", Screen);
            await Do("tap " + Row(row + "03/06/2024"));
            Assert.Contains("Switch: on", Screen);
        }

        [Fact]
        public async Task EnterHouseDisinfection_CreateTwoEditOneDeleteOne()
        {
            await EnterMain();
            await OpenMenu(Disinfection, 5);
            await Until(() => Current is EnterHouseDisinfectionListView);

            await Do("tap 1");
            // Checklist items 5.n start unticked. This form returns to the list after saving, so
            // each record needs its own "tap 1".
            await Until(() => Screen.Contains("5.1 off | Change into protective clothes"));
            // Ticks item 5.1 and saves with 6.
            await Do("date 4 2024-07-01", "tap 5.1", "tap 6");
            await Until(() => Current is EnterHouseDisinfectionListView);
            await Do("tap 1");
            await Until(() => Screen.Contains("5.1 off"));
            await Do("date 4 2024-07-02", "tap 5.2", "tap 5.3", "tap 6");
            await Until(() => Current is EnterHouseDisinfectionListView && Screen.Contains("Date: 01/07/2024") && Screen.Contains("Date: 02/07/2024"));
            Assert.Equal(2, Saved);

            await Do("tap " + Row("Date: 01/07/2024"));
            // On the detail form the same checklist items are numbered 3.n.
            Assert.Contains("3.1 on | Change into protective clothes", Screen);
            // Ticking 3.4 adds a second item alongside 3.1, and 4 saves. Below, 5 deletes.
            await Do("date 2 2024-07-03", "tap 3.4", "tap 4");
            await Until(() => Current is EnterHouseDisinfectionListView && Screen.Contains("Date: 03/07/2024"));
            await Do("tap " + Row("Date: 02/07/2024"), "tap 5");
            await Until(() => Current is EnterHouseDisinfectionListView && !Screen.Contains("Date: 02/07/2024"));

            await Refresh();
            Assert.DoesNotContain("Date: 02/07/2024", Screen);
            await Do("tap " + Row("Date: 03/07/2024"));
            Assert.Contains("3.1 on | Change into protective clothes", Screen);
            Assert.Contains("3.4 on | Shower before entering", Screen);
        }

        [Fact]
        public async Task HouseClean_CreateTwoEditOneDeleteOne()
        {
            var disinfectant = Unique("Dis");
            var lot = Unique("LOT");
            await EnterMain();
            await CreateLot(disinfectant, lot);
            await OpenMenu(HouseCleaning, 1);
            await Until(() => Current is HouseCleanListView);

            await Do("tap 1");
            await Until(() => Current is HouseCleanCreateView && Screen.Contains(disinfectant));
            // The first record has only work item 5.1 and no lot; the second adds a lot, dosage
            // (field 9) and water amount (field 10).
            await Do("date 4 2024-08-01", "tap 5.1", "tap 14");
            await Do("date 4 2024-08-02", "tap 5.3", "tap " + Row(disinfectant), "type 9 300ml/10L", "type 10 20L", "tap 14");
            Assert.Equal(2, Saved);
            await Do("back");
            // List rows read "date | work name": 5.1 shows as "Remove litter" and 5.3 as "Spray
            // disinfectant".
            await Until(() => Screen.Contains("01/08/2024 | Remove litter") && Screen.Contains("02/08/2024 | Spray disinfectant"));

            await Do("tap " + Row("02/08/2024"));
            Assert.Contains("Lot number: " + lot, Screen);
            // Changing the work item to 3.2 ("Wash the house") and saving with 11 must keep the
            // stored water amount, checked after the refresh.
            await Do("tap 3.2", "tap 11");
            await Until(() => Current is HouseCleanListView && Screen.Contains("02/08/2024 | Wash the house"));
            await Do("tap " + Row("01/08/2024"), "tap 12");
            await Until(() => Current is HouseCleanListView && !Screen.Contains("01/08/2024"));

            await Refresh();
            Assert.DoesNotContain("01/08/2024", Screen);
            await Do("tap " + Row("02/08/2024 | Wash the house"));
            Assert.Contains("Entry Amount of water: 20L", Screen);
        }

        [Fact]
        public async Task CleanWaterLine_CreateTwoEditOneDeleteOne()
        {
            await EnterMain();
            await OpenMenu(HouseCleaning, 2);
            await Until(() => Current is CleanWaterLineListView);

            await Do("tap 1");
            // Waits for the house name so the form is loaded before any field is set.
            await Until(() => Current is CleanWaterLineCreateView && Screen.Contains("Chuồng A1"));
            // The form stays open after saving, so two records with different dates come from one
            // visit.
            await Do("date 4 2024-09-01", "tap 5", "date 4 2024-09-02", "tap 5");
            Assert.Equal(2, Saved);
            await Do("back");
            await Until(() => Screen.Contains("Cleaning date: 01/09/2024") && Screen.Contains("Cleaning date: 02/09/2024"));

            await Do("tap " + Row("01/09/2024"));
            Assert.IsType<CleanWaterLineDetailView>(Current);
            // On the detail form the date is field 2, 3 saves and 4 deletes.
            await Do("date 2 2024-09-03", "tap 3");
            await Until(() => Current is CleanWaterLineListView && Screen.Contains("Cleaning date: 03/09/2024"));
            await Do("tap " + Row("02/09/2024"), "tap 4");
            await Until(() => Current is CleanWaterLineListView && !Screen.Contains("02/09/2024"));

            await Refresh();
            Assert.Contains("Cleaning date: 03/09/2024", Screen);
            Assert.DoesNotContain("02/09/2024", Screen);
        }

        [Fact]
        public async Task Checklists_NeedATickedItem_HouseCleanLotCanBeRemoved_ListKeepsStoredNameAndCurrentLotNumber()
        {
            var disinfectant = Unique("Dis");
            await EnterMain();
            var lot = await CreateLot(disinfectant, Unique("LOT"));

            // Enter-house: an item ticked and unticked again counts as not ticked.
            await OpenMenu(Disinfection, 5);
            await Until(() => Current is EnterHouseDisinfectionListView);
            await Do("tap 1");
            await Until(() => Screen.Contains("5.1 off"));
            // Saving with nothing ticked raises the empty-checklist alert.
            await Do("tap 6");
            Assert.Contains(SharedResources.str_HouseDisinfectionChecklistEmpty, Alerts.Last());
            // Ticking 5.2 twice leaves it unticked, so the save fails again, giving a second
            // alert, and the page stays on the create form.
            await Do("tap 5.2", "tap 5.2", "tap 6");
            Assert.Equal(2, Alerts.Count(a => a.Contains(SharedResources.str_HouseDisinfectionChecklistEmpty)));
            Assert.IsType<EnterHouseDisinfectionCreateView>(Current);

            // House cleaning: a work item is required; the remove button drops the chosen lot.
            await OpenMenu(HouseCleaning, 1);
            await Until(() => Current is HouseCleanListView);
            await Do("tap 1");
            await Until(() => Current is HouseCleanCreateView && Screen.Contains(disinfectant));
            // A lot chosen without a work item still fails with the empty-checklist alert.
            await Do("tap " + Row(disinfectant), "tap 14");
            Assert.Contains(SharedResources.str_HouseDisinfectionChecklistEmpty, Alerts.Last());
            // Button 8 removes the chosen lot, so the lot label becomes blank again.
            await Do("tap 8");
            Assert.Contains("[7] Label: Lot number: \n", Screen);
            // The first record has a work item and no lot; the second has both.
            await Do("date 4 2024-10-01", "tap 5.4", "tap 14");
            await Do("date 4 2024-10-02", "tap 5.3", "tap " + Row(disinfectant), "tap 14");
            Assert.Equal(2, Saved);

            // The list carries the lot's number as it is now and the work name as the user's language stored it.
            lot.LotNumber = Unique("LOT");
            await AppContainer.Resolve<IDisinfectantLotService>().EditDisinfectantLotAsync(lot);
            var houseCleans = AppContainer.Resolve<IHouseCleanService>();
            // Stored with a work name given directly, which the read-back must return unchanged.
            await houseCleans.CreateHouseCleanAsync(new HouseCleanModel(HouseA1) { EventDate = new DateTime(2024, 10, 3), HouseCleanChecklistId = 2, HouseCleanChecklistName = "Rửa chuồng" });
            var cleans = await houseCleans.GetHouseCleansAsync(HouseA1);
            Assert.Equal("Rửa chuồng", cleans.Single(c => c.EventDate.Date == new DateTime(2024, 10, 3)).HouseCleanChecklistName);
            // The record saved after the lot was removed must carry no lot Guid.
            Assert.True(string.IsNullOrEmpty(cleans.Single(c => c.EventDate.Date == new DateTime(2024, 10, 1)).DisinfectantLotGuid));
            Assert.Equal(lot.LotNumber, cleans.Single(c => c.EventDate.Date == new DateTime(2024, 10, 2)).DisinfectantLotNumber);
        }
    }
}
