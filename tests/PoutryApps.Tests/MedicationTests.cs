/*
 * UI tests for the medication section, driven through the shared AppTest host. Each test creates
 * uniquely named records, opens one of four medication menu entries, and drives screens with text
 * commands such as "tap", "type", "toggle" and "date". It then checks the rendered Screen text,
 * the raised Alerts, or a server query through the resolved services. Some records are seeded
 * directly through the services so that a test starts on a known lot or vaccine. After edits and
 * deletes, Refresh re-runs the list's command to show that the change also holds after a reload.
 */
using System.Windows.Input;
using Host;
using PoutryApps.Builders;
using PoutryApps.Enumerations;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.ViewModels;
using PoutryApps.Views;
using PoutryApps.Views.Medication.MedicationDetail;
using PoutryApps.Views.Reports;
using PoutrySharedViewModels.Languages;
using Xunit;

namespace PoutryApps.Tests
{
    public class MedicationTests : AppTest
    {
        #region Helpers

        /// <summary>
        /// Appends the first six hex digits of a new GUID after a space, for example "Med 3f9a1c".
        /// Names therefore differ between runs, so the Contains and Row lookups match only this
        /// test's records.
        /// </summary>
        private static string Unique(string prefix) => prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>Side menu -> poultry home -> Medication menu -> entry (1 medications, 2 lots, 3 use, 4 vaccine schedule).</summary>
        private async Task OpenMedicationMenu(int entry)
        {
            // The side menu is opened first; the poultry home entry is then located by its target
            // and menu type rather than by a fixed position.
            await Do("menu");
            // FindIndex is zero-based and screen items are numbered from one, so the index is
            // shifted by one. If no item matches, FindIndex gives -1 and the tap goes to row 0.
            var row = Ui(() => ((MasterNavigationMenu)Current.BindingContext).MasterNavigationItems.ToList()
                .FindIndex(m => m.Target == typeof(HomePage) && m.MenuItemType == MenuItemType.Normal)) + 1;
            await Do($"tap 3.{row}");
            await Until(() => Current is HomePage);
            // Element 8 of the poultry home page must open the medication menu, as the assertion
            // after it enforces before the entry is tapped.
            await Do("tap 8");
            Assert.IsType<MedicationMenuView>(Current);
            await Do($"tap {entry}");
        }

        /// <summary>The "n.i" number of the first list row or picker item that shows the text.</summary>
        private string Row(string text) => Screen.Split('\n').First(l => l.StartsWith("    ") && l.Contains(text)).Trim().Split(' ')[0];

        /// <summary>
        /// Counts list lines, which are indented by four spaces, that contain the text. Unlike Row,
        /// it returns 0 instead of throwing when nothing matches.
        /// </summary>
        private int Rows(string text) => Screen.Split('\n').Count(l => l.StartsWith("    ") && l.Contains(text));

        /// <summary>
        /// Last throws on an empty Alerts sequence, so callers use it only after an action that
        /// raises an alert.
        /// </summary>
        private static string LastAlert => Alerts.Last();

        /// <summary>The text of the screen line of element n.</summary>
        private string Line(int n) => Screen.Split('\n').First(l => l.StartsWith($"[{n}]")).Trim();

        /// <summary>Pull-to-refresh: the list's RefreshCommand.</summary>
        private static async Task Refresh()
        {
            // The command is read by reflection from whatever view model is current, so the page
            // must expose a public RefreshCommand. Otherwise GetProperty yields null and the cast
            // call throws.
            HostPlatform.InvokeOnUi(() =>
            {
                var context = Current.BindingContext;
                ((ICommand)context.GetType().GetProperty("RefreshCommand").GetValue(context)).Execute(null);
            });
            // Waiting for Idle lets the reload finish before the caller reads Screen.
            await Idle();
        }

        /// <summary>
        /// Creates the record through the service without the UI, filling the required text fields
        /// with single letters. Type 1 is the default, and the vaccine tests pass 2, the type the
        /// vaccine pickers query.
        /// </summary>
        private static async Task<string> CreateMedication(string name, int typeId = 1)
        {
            var medication = await AppContainer.Resolve<IMedicationService>().CreateMedicationAsync(new MedicationModel
            {
                MedicationName = name, TypeOfMedication = "T", MainIngredient = "I", MedicationTypeId = typeId
            });
            return medication.Guid;
        }

        /// <summary>
        /// Resolves the lot service and returns the new lot's Guid, so a test can chain it with
        /// CreateMedication.
        /// </summary>
        private static async Task<string> CreateLot(string lotNumber, string medicationGuid) =>
            (await AppContainer.Resolve<IMedicationLotService>().CreateMedicationLotAsync(new MedicationLotModel { LotNumber = lotNumber, MedicationGuid = medicationGuid })).Guid;

        #endregion

        /// <summary>
        /// Runs the full lifecycle through the UI: create, view, edit the manufacturer, then
        /// delete, checking the list after each step.
        /// </summary>
        [Fact]
        public async Task Medication_CreateViewEditDelete_ListShowsEachChange()
        {
            var name = Unique("Med");
            await EnterMain();
            await OpenMedicationMenu(1);
            await Until(() => Current is MedicationListView);

            await Do("tap 1");
            Assert.IsType<MedicationCreateView>(Current);
            // The switch at element 2 is toggled on before saving, which marks the medication as
            // type 2.
            await Do("type 1 " + name, "toggle 2", "type 4 Kháng sinh", "type 5 Enrofloxacin", "type 6 Vemedim", "tap 7");
            Assert.Contains(SharedResources.str_DataSaved, LastAlert);
            // After a save, the create form clears, and the switch reads off again.
            Assert.Contains("[2] Switch: off", Screen);
            // Switched on, the medication is a vaccine that the vaccine schedule's picker offers.
            Assert.Contains(await AppContainer.Resolve<IMedicationService>().GetMedicationsByTypeIdFromServerAsync(2), m => m.MedicationName == name);
            await Do("back");
            // The list row joins name, type, dosage and manufacturer with " | ". Dosage stays
            // blank because this form never sets it.
            await Until(() => Screen.Contains(name + " | Kháng sinh | Dosage:  | Manufacturer: Vemedim"));

            await Do("tap " + Row(name));
            Assert.IsType<MedicationDetailView>(Current);
            Assert.Contains("Editor Active ingredient: Enrofloxacin", Screen);
            await Do("type 5 Bayer", "tap 6");
            await Until(() => Current is MedicationListView);
            // The edited row is checked after a reload, so the value comes from the server rather
            // than from the page's copy.
            await Refresh();
            Assert.Contains(name + " | Kháng sinh | Dosage:  | Manufacturer: Bayer", Screen);

            // Element 7 on the detail page deletes. The name must be gone both straight away and
            // after a refresh.
            await Do("tap " + Row(name), "tap 7");
            await Until(() => Current is MedicationListView);
            Assert.DoesNotContain(name, Screen);
            await Refresh();
            Assert.DoesNotContain(name, Screen);
        }

        /// <summary>
        /// Picks a medication for a new lot from the search popup, then changes both the medication
        /// and the lot number on the detail page.
        /// </summary>
        [Fact]
        public async Task MedicationLot_CreateWithSearchPopupEditDelete()
        {
            var medication = Unique("Med");
            var other = Unique("Med");
            var lot = Unique("LOT");
            await EnterMain();
            await CreateMedication(medication);
            await CreateMedication(other);
            await OpenMedicationMenu(2);
            await Until(() => Current is MedicationLotListView);

            await Do("tap 1", "tap 2");
            await Until(() => Current is MedicationSearchView && Screen.Contains(medication));
            // The filter is typed in upper case, yet exactly one item remains, so the search
            // matches without regard to case.
            await Do("type 1 " + medication.ToUpperInvariant());
            Assert.Contains("List: 1 items", Screen);
            // Tapping 2.1 selects the first filtered item, and tap 3 confirms it back into the lot
            // form.
            await Do("tap 2.1", "tap 3");
            Assert.IsType<MedicationLotCreateView>(Current);
            Assert.Contains("Select a medication: " + medication, Screen);
            await Do("type 3 " + lot, "tap 4");
            Assert.Contains(SharedResources.str_DataSaved, LastAlert);
            await Do("back");
            await Until(() => Screen.Contains(medication + " | " + lot));

            await Do("tap " + Row(lot));
            await Until(() => Current is MedicationLotDetailView && Screen.Contains("Select a medication: " + medication));
            await Do("tap 2");
            await Until(() => Current is MedicationSearchView && Screen.Contains(other));
            await Do("type 1 " + other, "tap 2.1", "tap 3");
            Assert.Contains("Select a medication: " + other, Screen);
            // The lot number gets "A" appended, so the later Row(lot) lookup still finds the
            // edited row.
            await Do("type 3 " + lot + "A", "tap 6");
            await Until(() => Current is MedicationLotListView);
            await Refresh();
            Assert.Contains(other + " | " + lot + "A", Screen);

            // Element 7 on the lot detail page deletes. The lookup finds the renamed row because
            // it still contains the original lot text.
            await Do("tap " + Row(lot), "tap 7");
            await Until(() => Current is MedicationLotListView);
            await Refresh();
            Assert.DoesNotContain(lot, Screen);
        }

        /// <summary>
        /// Records one use of a seeded lot and checks how many list rows it produces, then edits
        /// and deletes it.
        /// </summary>
        [Fact]
        public async Task MedicationUse_CreateShowsOneRowPerDay_EditDelete()
        {
            var medication = Unique("Med");
            var lot = Unique("LOT");
            await EnterMain();
            await CreateLot(lot, await CreateMedication(medication));
            await OpenMedicationMenu(3);
            await Until(() => Current is MedicationUseListView);

            await Do("tap 1");
            // The wait covers both the lot list and the method picker, since the form fills them
            // before it can be used.
            await Until(() => Current is MedicationUseCreateView && Screen.Contains(medication) && Screen.Contains("Method of use: "));
            await Do("tap " + Row(medication));
            Assert.Contains("Lot number: " + lot, Screen);
            // The start date is set nine days back, and field 9 gets 2. The single save then
            // appears as two rows for the lot, both before and after a refresh.
            await Do($"date 4 {DateTime.Today.AddDays(-9):yyyy-MM-dd}", "type 7 1 g/2 l", "type 9 2", "type 10 200 l", "tap 13");
            Assert.Contains(SharedResources.str_DataSaved, LastAlert);
            await Do("back");
            Assert.Equal(2, Rows(lot));
            await Refresh();
            Assert.Equal(2, Rows(lot));

            // Only the first of the two rows is opened. Its dosage is edited, and the change is
            // checked by opening the first row again.
            await Do("tap " + Row(lot));
            await Until(() => Current is MedicationUseDetailView && Screen.Contains("Lot number: " + lot));
            await Do("type 5 2 g/2 l", "tap 11");
            await Until(() => Current is MedicationUseListView);
            await Do("tap " + Row(lot));
            await Until(() => Current is MedicationUseDetailView && Screen.Contains("Lot number: " + lot));
            Assert.Contains("Entry Dosage: 2 g/2 l", Screen);

            // Deleting from the detail page removes one row, leaving one of the two.
            await Do("tap 12");
            await Until(() => Current is MedicationUseListView);
            Assert.Equal(1, Rows(lot));
        }

        /// <summary>
        /// Registers vaccine schedules with two vaccines and one house, checks that the next
        /// registration starts clean, then edits and deletes.
        /// </summary>
        [Fact]
        public async Task VaccineSchedule_RegisterViewEditDelete()
        {
            var vaccine = Unique("Vac");
            var second = Unique("Vac");
            // Next(1000, 5000) gives 1000 to 4999. The day, day+1 and day+2 rows are then unlikely
            // to collide with rows left by other runs.
            var day = Random.Shared.Next(1000, 5000);
            await EnterMain();
            await CreateMedication(vaccine, 2);
            await CreateMedication(second, 2);
            await OpenMedicationMenu(4);
            await Until(() => Current is ListVaccineScheduleView);

            await Do("tap 1");
            await Until(() => Current is RegisterVaccineScheduleView && Screen.Contains("Chuồng A2"));
            await Do("type 2 " + day, "tap 5");
            await Until(() => Current is MedicationSearchView && Screen.Contains(vaccine));
            // Element 5 opens the search for Vaccine 1 and element 9 the search for Vaccine 2.
            // Each is filtered to one name and confirmed with 2.1 and 3.
            await Do("type 1 " + vaccine, "tap 2.1", "tap 3", "tap 9");
            await Until(() => Current is MedicationSearchView && Screen.Contains(second));
            await Do("type 1 " + second, "tap 2.1", "tap 3");
            // The house row is ticked before save at element 16.
            await Do("tap " + Row("Chuồng A2"), "tap 16");
            Assert.Contains(SharedResources.str_DataSaved, LastAlert);
            // The next registration, with Vaccine 1 only, keeps none of the previous vaccines.
            await Do($"type 2 {day + 2}", "tap 5");
            await Until(() => Current is MedicationSearchView && Screen.Contains(second));
            // Only Vaccine 1 is set this time. Two saved alerts in total show that both
            // registrations were stored.
            await Do("type 1 " + second, "tap 2.1", "tap 3", "tap 16");
            Assert.Equal(2, Alerts.Count(a => a.Contains(SharedResources.str_DataSaved)));
            await Do("back");
            // Vaccine 2 of the second row is blank, which is the check behind the comment before
            // the second registration.
            await Until(() => Screen.Contains($"Day old: {day} | Vaccine 1: {vaccine} | Vaccine 2: {second} |"));
            Assert.Contains($"Day old: {day + 2} | Vaccine 1: {second} | Vaccine 2:  |", Screen);

            await Do("tap " + Row($"Day old: {day} |"));
            // The detail page shows house A2 switched on and A1 off, matching the house ticked
            // when registering.
            await Until(() => Current is VaccineScheduleDetailView && Screen.Contains("Select a vaccine: " + vaccine) && Screen.Contains("on | Chuồng A2"));
            Assert.Contains("off | Chuồng A1", Screen);
            await Do($"type 2 {day + 1}", "tap 16");
            await Until(() => Current is ListVaccineScheduleView);
            await Refresh();
            Assert.Contains($"Day old: {day + 1} | Vaccine 1: {vaccine} |", Screen);

            await Do("tap " + Row($"Day old: {day + 1} |"));
            await Until(() => Current is VaccineScheduleDetailView && Screen.Contains(vaccine));
            // Element 17 on the detail page deletes the schedule.
            await Do("tap 17");
            await Until(() => Current is ListVaccineScheduleView);
            await Refresh();
            Assert.DoesNotContain($"Day old: {day + 1} |", Screen);
        }

        /// <summary>
        /// Submits each empty form and expects the validation message for the first missing field.
        /// Each further field filled moves the message to the next field, and nothing is saved.
        /// </summary>
        [Fact]
        public async Task Forms_ShowFirstMissingFieldAndSaveNothing()
        {
            var name = Unique("Med");
            var lot = Unique("LOT");
            await EnterMain();
            await CreateLot(lot, await CreateMedication(name));
            await OpenMedicationMenu(1);
            await Until(() => Current is MedicationListView);

            // The order is name, then type, then active ingredient. The appended "X" keeps the
            // unsaved name distinct from the seeded medication.
            await Do("tap 1", "tap 7");
            Assert.Contains(SharedResources.str_MedicationNameEmpty, LastAlert);
            await Do("type 1 " + name + "X", "tap 7");
            Assert.Contains(SharedResources.str_TypeOfMedicationEmptry, LastAlert);
            await Do("type 4 Kháng sinh", "tap 7");
            Assert.Contains(SharedResources.str_MedicationIngredientEmpty, LastAlert);
            await Do("back");
            Assert.DoesNotContain(name + "X", Screen);

            // Back from the medication list returns to the menu, and entry 2 opens a new lot form.
            // The lot number is checked before the medication choice.
            await Do("back", "tap 2", "tap 1", "tap 4");
            Assert.Contains(SharedResources.str_LotNumberEmpty, LastAlert);
            await Do("type 3 " + lot + "X", "tap 4");
            Assert.Contains(SharedResources.str_MedicationNotSelected, LastAlert);

            await Do("back", "back", "tap 3", "tap 1");
            await Until(() => Current is MedicationUseCreateView && Screen.Contains(name) && Screen.Contains("Method of use: "));
            await Do("type 7 1 g", "tap 13");
            Assert.Contains(SharedResources.str_MedicationLotEmpty, LastAlert);
            // A "type 7" with no text empties the dosage after the lot is chosen, so the dosage
            // message comes next.
            await Do("tap " + Row(name), "type 7", "tap 13");
            Assert.Contains(SharedResources.str_MedicationDosinEmpty, LastAlert);
            await Do("back");
            // No use row names the seeded lot, so none of the rejected submits created one.
            Assert.Equal(0, Rows(lot));
        }

        /// <summary>
        /// Checks that the vaccine search offers only type 2 medications, and that the register
        /// form validates day, vaccine and house in that order.
        /// </summary>
        [Fact]
        public async Task VaccineSchedule_OffersOnlyVaccines_AndChecksDayVaccineHouse()
        {
            var vaccine = Unique("Vac");
            var other = Unique("Med");
            await EnterMain();
            await CreateMedication(vaccine, 2);
            await CreateMedication(other);
            await OpenMedicationMenu(4);
            await Until(() => Current is ListVaccineScheduleView);

            await Do("tap 1");
            await Until(() => Current is RegisterVaccineScheduleView && Screen.Contains("Chuồng A1"));
            await Do("tap 5");
            await Until(() => Current is MedicationSearchView && Screen.Contains(vaccine));
            Assert.DoesNotContain(other, Screen);
            // Element 4 closes the search without a choice, which leaves the vaccine entry blank.
            await Do("tap 4");
            Assert.Equal("[4] Entry Select a vaccine:", Line(4));

            await Do("tap 16");
            Assert.Contains(SharedResources.str_EnterDayOld, LastAlert);
            await Do("type 2 3", "tap 16");
            Assert.Contains(SharedResources.str_MedicationEmpty, LastAlert);
            await Do("tap 5");
            await Until(() => Screen.Contains(vaccine));
            // The house check fires only once a day and a vaccine are set, and no house row has
            // been ticked.
            await Do("tap " + Row(vaccine), "tap 3", "tap 16");
            Assert.Contains(SharedResources.str_FarmHouseNotSelected, LastAlert);
            await Do("back");
            Assert.DoesNotContain(vaccine, Screen);
        }

        /// <summary>
        /// A lot marked finished leaves the lot list, while its uses stay listed but can no longer
        /// be saved or deleted.
        /// </summary>
        [Fact]
        public async Task FinishedLot_LeavesLotListAndLocksItsUses()
        {
            var medication = Unique("Med");
            var lot = Unique("LOT");
            await EnterMain();
            var lotGuid = await CreateLot(lot, await CreateMedication(medication));
            // The use is created with the cached house Guid, so it belongs to the house the test
            // entered.
            await AppContainer.Resolve<IMedicationUseService>().CreateMedicationUseAsync(new MedicationUseModel(AppContainer.Resolve<IFarmHouseService>().CachedFarmHouseGuid)
            {
                MedicationLotGuid = lotGuid, Dosing = "1 g", MedicationUseMethodId = 1
            });
            await OpenMedicationMenu(2);
            await Until(() => Current is MedicationLotListView && Screen.Contains(lot));

            await Do("tap " + Row(lot));
            await Until(() => Current is MedicationLotDetailView && Screen.Contains(medication));
            // Toggle 4 on the lot detail marks the lot finished, and element 6 saves it.
            await Do("toggle 4", "tap 6");
            await Until(() => Current is MedicationLotListView);
            Assert.DoesNotContain(lot, Screen);
            await Refresh();
            Assert.DoesNotContain(lot, Screen);

            await Do("back", "tap 3");
            await Until(() => Current is MedicationUseListView && Screen.Contains(lot));
            await Do("tap " + Row(lot));
            Assert.IsType<MedicationUseDetailView>(Current);
            // Submit and Delete buttons are absent from the use detail page when its lot is
            // finished.
            Assert.DoesNotContain("Button: Submit", Screen);
            Assert.DoesNotContain("Button: Delete", Screen);
        }
    }
}
