/*
 * UI tests for employees, vehicles, expenses, water quality and feedback, all started on house A1
 * of the first farm. Each test creates records through the screens or the resolved services, then
 * checks the list text, view model values and server queries. Where a record is saved for a second
 * house, the test checks that A1's list and totals are unchanged. Names come from Letters, and the
 * employee names are compared in title case, the form the list shows.
 */
using System.Globalization;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.ViewModels;
using PoutryApps.ViewModels.ExpenseTransaction;
using PoutryApps.ViewModels.WaterQuality;
using PoutryApps.Views;
using PoutryApps.Views.ExpenseTransaction;
using PoutryApps.Views.Farm;
using PoutryApps.Views.FarmHouse;
using PoutryApps.Views.FeedBack;
using PoutryApps.Views.WaterQuality;
using Xunit;

namespace PoutryApps.Tests
{
    public class PeopleAndMoneyTests : AppTest
    {
        /// <summary>
        /// House guids passed to the server queries, so results can be checked per house apart from
        /// what the screen shows.
        /// </summary>
        private const string HouseA1 = "b1000000-0000-4000-8000-000000000001";
        private const string HouseA2 = "b1000000-0000-4000-8000-000000000002";

        /// <summary>
        /// Maps each of eight hex digits of a new GUID to a letter from 'a' to 'p'. For example,
        /// digit 'f' is 15, which gives 'p'. The result holds no digits.
        /// </summary>
        private static string Letters() => new string(Guid.NewGuid().ToString("N").Take(8).Select(c => (char)('a' + Convert.ToInt32(c.ToString(), 16))).ToArray());

        /// <summary>
        /// Title-cases the name, for example "emp abcd" to "Emp Abcd", to match how employee names
        /// are shown.
        /// </summary>
        private static string Titled(string name) => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name);

        /// <summary>
        /// Skips element header lines that start with "[" and returns the first token of the first
        /// item line with the text, which is its "n.i" number.
        /// </summary>
        private string Row(string text) => Screen.Split('\n').First(l => l.Contains(text) && !l.TrimStart().StartsWith("[")).Trim().Split(' ')[0];

        /// <summary>
        /// Reads and casts the current page's view model on the UI thread. The instance can then be
        /// queried again after later navigation.
        /// </summary>
        private static T Vm<T>() => Ui(() => (T)Current.BindingContext);

        /// <summary>
        /// False while the page's view model is busy or does not derive from BaseViewModel, so
        /// waits on it also cover loading.
        /// </summary>
        private static bool NotBusy => Ui(() => Current.BindingContext is BaseViewModel vm && !vm.IsBusy);

        private static string LastAlert => Alerts.Last();

        /// <summary>EnterMain on house A1 found by name: other tests add houses that may sort before it.</summary>
        private async Task EnterA1()
        {
            // After login, the first farm is picked, and the house popup is opened from it.
            await LogIn();
            await Until(() => Current is FarmView);
            await Do("tap 2.1", "tap 3");
            await Until(() => Current is FarmHousePopUpView && Screen.Contains("Chuồng A1"));
            // The house is selected by its name's row rather than by position before element 2
            // confirms.
            await Do($"tap {Row("Chuồng A1")}", "tap 2");
            await Until(() => Current is AquaHomePage);
        }

        [Fact]
        public async Task Employees_AddEditDeactivateDelete_ActiveAndInactiveListsFollow()
        {
            // Adds, renames, deactivates and deletes an employee, following it from the active
            // list to the inactive list.
            await EnterA1();
            await Do("menu", "tap 3.7", "tap 2", "tap 1");
            await Until(() => Current is EmployeeListView && NotBusy);

            var name = "emp " + Letters();
            // Element 7 saves a new employee. The list is reached with back and must show the
            // title-cased name.
            await Do("tap 1", $"type 3 {name}", "type 5 ID-" + Letters(), "tap 7", "back");
            Assert.Contains("Data saved", LastAlert);
            await Until(() => Current is EmployeeListView && Screen.Contains(Titled(name)));

            var renamed = "emp " + Letters();
            await Do($"tap {Row(Titled(name))}", $"type 3 {renamed}", "tap 9");
            await Until(() => Current is EmployeeListView && Screen.Contains(Titled(renamed)));
            Assert.DoesNotContain(Titled(name), Screen);

            // Toggle 7 deactivates the employee. The employee leaves the active list on screen and
            // in the server query for A1.
            await Do($"tap {Row(Titled(renamed))}", "toggle 7", "tap 9");
            await Until(() => Current is EmployeeListView && !Screen.Contains(Titled(renamed)));
            Assert.DoesNotContain(await AppContainer.Resolve<IEmployeeService>().GetActiveEmployeesFromServerAsync(HouseA1), e => e.FullName == Titled(renamed));

            await Do("back", "tap 2");
            await Until(() => Current is EmployeeDisabledListView && Screen.Contains(Titled(renamed)));
            // Element 10 deletes from the inactive detail page. The server's inactive list for A1
            // must then lack the name.
            await Do($"tap {Row(Titled(renamed))}", "tap 10");
            await Until(() => Current is EmployeeDisabledListView && !Screen.Contains(Titled(renamed)));
            Assert.DoesNotContain(await AppContainer.Resolve<IEmployeeService>().GetInactiveEmployeesFromServerAsync(HouseA1), e => e.FullName == Titled(renamed));
        }

        [Fact]
        public async Task EmployeeList_KeepsOnlyItsHouse_AddedOrMovedElsewhereStaysOut()
        {
            await EnterA1();
            var service = AppContainer.Resolve<IEmployeeService>();
            var mover = Titled("emp " + Letters());
            // The employee is seeded through the service in A1 with a name already title-cased, so
            // it can be matched on screen as is.
            await service.CreateEmployeeAsync(new EmployeeModel(HouseA1) { FullName = mover, EmployeeGenderId = 1, IdentityNumber = "M1" });
            await Do("menu", "tap 3.7", "tap 2", "tap 1");
            await Until(() => Current is EmployeeListView && NotBusy && Screen.Contains(mover));

            await Do($"tap {Row(mover)}");
            // Picking the A2 row on the detail page and saving at element 9 moves the employee out
            // of A1's list.
            await Do($"tap {Row("Chuồng A2")}", "tap 9");
            await Until(() => Current is EmployeeListView && !Screen.Contains(mover));
            Assert.Contains(await service.GetActiveEmployeesFromServerAsync(HouseA2), e => e.FullName == mover);

            var other = "emp " + Letters();
            await Do("tap 1");
            await Until(() => Current is EmployeeCreateView && Screen.Contains("Select a house: Chuồng"));
            await Do($"tap {Row("Chuồng A2")}", $"type 3 {other}", "type 5 O1", "tap 7", "back");
            Assert.Contains("Data saved", LastAlert);
            // After back, the list still shows house A1, and the new A2 employee is absent from it
            // but present in the server's A2 list.
            Assert.Contains("Select a house: Chuồng A1", Screen);
            Assert.DoesNotContain(Titled(other), Screen);
            Assert.Contains(await service.GetActiveEmployeesFromServerAsync(HouseA2), e => e.FullName == Titled(other));
        }

        /// <summary>
        /// Adds two vehicles, renames and retypes one, then deletes it.
        /// </summary>
        [Fact]
        public async Task Vehicles_AddEditDelete_ListFollows()
        {
            await EnterA1();
            await Do("menu", "tap 3.7", "tap 6", "tap 1");
            await Until(() => Current is VehicleListView && NotBusy);

            // The next vehicle keeps the type picked for the one before.
            var plate = "51C-" + Letters();
            var next = "51F-" + Letters();
            // Only the first vehicle picks a type with 1.1. The second is saved without a pick and
            // still lists as Truck, as the comment above this test says.
            await Do("tap 1", $"type 2 {plate}", "tap 1.1", "tap 3", $"type 2 {next}", "tap 3", "back");
            Assert.Equal(2, Alerts.Count(a => a.Contains("Data saved")));
            await Until(() => Current is VehicleListView && Screen.Contains($"Truck | {plate}") && Screen.Contains($"Truck | {next}"));

            var renamed = "51D-" + Letters();
            // Item 1.3 changes the type, and the row then reads Car.
            await Do($"tap {Row(plate)}", $"type 2 {renamed}", "tap 1.3", "tap 3");
            await Until(() => Current is VehicleListView && Screen.Contains($"Car | {renamed}"));

            await Do($"tap {Row(renamed)}", "tap 4");
            await Until(() => Current is VehicleListView && !Screen.Contains(renamed));
            Assert.DoesNotContain(await AppContainer.Resolve<IVehicleService>().GetVehiclesAsync(), v => v.VehicleName == renamed);
        }

        /// <summary>
        /// Creates two expense types from the form, records a cost, edits and deletes it, and
        /// checks that the list total always equals the sum of its rows.
        /// </summary>
        [Fact]
        public async Task Expenses_TwoNewTypesThenRecordEditDelete_ChosenTypeSavedAndTotalFollows()
        {
            await EnterA1();
            // A type known before the form opens, so the form's type list is cached.
            await AppContainer.Resolve<IExpenseService>().CreateExpeneAsync(new ExpenseModel { ExpenseName = "Exp " + Letters() });
            await Do("tap 5");
            await Until(() => Current is ExpenseTransactionListView && NotBusy);
            // The list view model is kept from here, so the totals read later come from the same
            // instance after each return.
            var list = Vm<ExpenseTransactionListViewModel>();
            await Do("tap 1");
            await Until(() => Current is ExpenseTransactionCreateView && NotBusy);

            var first = "Exp " + Letters();
            var second = "Exp " + Letters();
            // Element 3 opens the type editor, where each name is saved with element 2. After
            // back, the form shows the last type added as its expense.
            await Do("tap 3", $"type 1 {first}", "tap 2", $"type 1 {second}", "tap 2", "back");
            Assert.Contains($"Expense: {second}", Screen);
            // The first type is picked again and given a cost of 1234 before element 6 saves.
            await Do($"tap {Row(first)}", "type 5 1234", "tap 6", "back");
            await Until(() => Current is ExpenseTransactionListView && Screen.Contains($"{first} | 1234"));
            Assert.Contains(await AppContainer.Resolve<IExpenseTransactionService>().GetExpenseTransactionsByFarmHouseGuid(HouseA1), t => t.ExpenseName == first && t.TotalCost == 1234);
            Assert.Equal(Ui(() => list.ExpenseTransactions.Sum(t => t.TotalCost)), Ui(() => list.TotalExpenses));

            // The edit page saves with element 5. The total is compared with the summed rows again
            // after the change.
            await Do($"tap {Row(first)}", "type 4 2000", "tap 5");
            await Until(() => Current is ExpenseTransactionListView && Screen.Contains($"{first} | 2000"));
            Assert.Equal(Ui(() => list.ExpenseTransactions.Sum(t => t.TotalCost)), Ui(() => list.TotalExpenses));

            await Do($"tap {Row(first)}", "tap 6");
            await Until(() => Current is ExpenseTransactionListView && !Screen.Contains(first));
            Assert.Equal(Ui(() => list.ExpenseTransactions.Sum(t => t.TotalCost)), Ui(() => list.TotalExpenses));

            // An expense of another house stays out of this list and its total.
            var total = Ui(() => list.TotalExpenses);
            await Do("tap 1");
            await Until(() => Current is ExpenseTransactionCreateView && NotBusy);
            // Item 1.2 picks a second house. The 777 entry is saved, yet the list and its total
            // for A1 stay as they were.
            await Do("tap 1.2", $"tap {Row(second)}", "type 5 777", "tap 6", "back");
            Assert.Contains("Data saved", LastAlert);
            Assert.DoesNotContain(second, Screen);
            Assert.Equal(total, Ui(() => list.TotalExpenses));
        }

        /// <summary>
        /// Records a water reading, edits its pH, deletes it, then records one for a second house
        /// that must not appear in the list.
        /// </summary>
        [Fact]
        public async Task WaterQuality_RecordEditDelete_ListFollows()
        {
            await EnterA1();
            await Do("menu", "tap 3.6");
            await Until(() => Current is WaterQualityListView && NotBusy);

            // The temperature is drawn from 200 to 398, times 10 plus 7, over 100. For example,
            // 250 gives 25.07, and the value always has two decimals ending in 7. The invariant
            // string then matches both the row text and the server's Temp.ToString.
            var temp = ((Random.Shared.Next(200, 399) * 10 + 7) / 100.0).ToString(CultureInfo.InvariantCulture);
            // The date is set two days back and the fields are filled in the order the form checks
            // them. Element 24 saves on the create form.
            await Do("tap 1", $"date 2 {DateTime.Today.AddDays(-2):yyyy-MM-dd}", "tap 3.2", "type 7 7.4", $"type 9 {temp}", "type 11 5.5", "tap 19.1", "tap 24");
            Assert.Contains("Data saved", LastAlert);
            // The cleared form shows the date the next reading gets; a reading of another house stays out of the list.
            Assert.Contains($"DatePicker: {DateTime.Today:yyyy-MM-dd}", Screen);
            await Do("back");
            await Until(() => Current is WaterQualityListView && Screen.Contains($"PM | pH : 7.4 | Temperature : {temp}"));

            // On the detail page, pH is field 6 and element 23 saves, while element 24 deletes.
            await Do($"tap {Row(temp)}", "type 6 8.2", "tap 23");
            await Until(() => Current is WaterQualityListView && Screen.Contains($"pH : 8.2 | Temperature : {temp}"));

            await Do($"tap {Row(temp)}", "tap 24");
            await Until(() => Current is WaterQualityListView && !Screen.Contains(temp));
            Assert.DoesNotContain(await AppContainer.Resolve<IWaterQualityService>().GetWaterQualitysByFarmHouseGuid(HouseA1), w => w.Temp.ToString(CultureInfo.InvariantCulture) == temp);

            // A reading of another house stays out of this list.
            await Do("tap 1", "tap 1.2", "tap 3.1", "type 7 6.6", $"type 9 {temp}", "type 11 4.4", "tap 19.2", "tap 24", "back");
            Assert.Contains("Data saved", LastAlert);
            Assert.DoesNotContain(temp, Screen);
        }

        /// <summary>
        /// Seeds one A1 reading and 25 A2 readings, then checks that the A2 list loads twenty
        /// newest first and loads the rest on scroll.
        /// </summary>
        [Fact]
        public async Task WaterQuality_PagesOfTwentyNewestFirst_AnotherHouseStartsOver()
        {
            await EnterA1();
            var service = AppContainer.Resolve<IWaterQualityService>();
            // The A1 reading is dated later than every A2 reading. Its absence after the switch
            // therefore comes from the house filter, not from the date order.
            var a1 = (await service.CreateWaterQualityAsync(new WaterQualityModel { FarmHouseGuid = HouseA1, EventDate = new DateTime(2090, 6, 1), pH = 7, Temp = 25, Oxy = 5, Weather = "S", Period = "AM" })).Guid;
            var mine = new List<string>();
            for (var day = 1; day <= 25; day++)
            {
                var reading = new WaterQualityModel { FarmHouseGuid = HouseA2, EventDate = new DateTime(2090, 1, day), pH = 7, Temp = 25, Oxy = 5, Weather = "C", Period = "PM" };
                // Each Guid is inserted at the front and each day is later than the one before, so
                // mine ends up newest first.
                mine.Insert(0, (await service.CreateWaterQualityAsync(reading)).Guid);
            }

            await Do("menu", "tap 3.6");
            await Until(() => Current is WaterQualityListView && NotBusy);
            var list = Vm<WaterQualityListViewModel>();
            Assert.Contains(a1, Ui(() => list.WaterQualities.Select(w => w.Guid).ToList()));

            // Picking A2 must reload the list to exactly the first twenty of mine, in order.
            await DoShowing($"tap {Row("Chuồng A2")}", "List: 20 items");
            Assert.Equal(mine.Take(20), Ui(() => list.WaterQualities.Select(w => w.Guid).ToList()));

            await Do("scroll 4");
            // Scrolling loads the next page. Idle then lets it settle before the order of all 25
            // is compared, ignoring any other A2 readings.
            await Until(() => list.WaterQualities.Count >= 25);
            await Idle();
            Assert.Equal(mine, Ui(() => list.WaterQualities.Select(w => w.Guid).Where(mine.Contains).ToList()));
            Assert.DoesNotContain(a1, Ui(() => list.WaterQualities.Select(w => w.Guid).ToList()));

            // Refresh reloads the first page.
            await DoShowing("tap 3", "List: 20 items");
        }

        /// <summary>
        /// Creates feedback with two slider ratings, edits text and a rating on the detail page,
        /// deletes it, then adds one for another house.
        /// </summary>
        [Fact]
        public async Task FeedBack_CreateEditDelete_ListFollows()
        {
            await EnterA1();
            await Do("tap 6");
            await Until(() => Current is FeedBackListView && NotBusy);

            var good = "good " + Letters();
            // Sliders are fields 10 and 17 on the create form. The detail page shows them one
            // element earlier, at 9 and 16.
            await Do("tap 1", $"type 4 {good}", "type 10 7", "type 17 4", "tap 18", "back");
            Assert.Contains("Data saved", LastAlert);
            await Until(() => Current is FeedBackListView && Screen.Contains(good));

            // The ratings set on the sliders are saved, shown again and changed on the detail page.
            var bad = "dusty " + Letters();
            await Do($"tap {Row(good)}");
            Assert.Contains("[9] Slider: 7\n", Screen);
            Assert.Contains("[16] Slider: 4\n", Screen);
            await Do($"type 5 {bad}", "type 16 9", "tap 17");
            await Until(() => Current is FeedBackListView && Screen.Contains($"{good} | Disadvantages of the feed:  | {bad}"));
            // The server must hold CustomerRating 7 from the first slider and SaleRating 9 from
            // the edit.
            Assert.Contains(await AppContainer.Resolve<IFeedBackService>().GetFeedBacksByFarmHouseGuid(HouseA1), f => f.AdvantagesOfFeed == good && f.CustomerRating == 7 && f.SaleRating == 9);

            await Do($"tap {Row(good)}", "tap 18");
            await Until(() => Current is FeedBackListView && !Screen.Contains(good));
            Assert.DoesNotContain(await AppContainer.Resolve<IFeedBackService>().GetFeedBacksByFarmHouseGuid(HouseA1), f => f.AdvantagesOfFeed == good);

            // A feedback of another house stays out of this list.
            await Do("tap 1", "tap 1.2", $"type 4 {good}", "tap 18", "back");
            Assert.Contains("Data saved", LastAlert);
            Assert.DoesNotContain(good, Screen);
        }

        /// <summary>
        /// Submits several forms step by step. Each step fills one field and expects the message
        /// for the next missing field, in the form's order.
        /// </summary>
        [Fact]
        public async Task Forms_StopAtTheFirstMissingField_InTheirOrder()
        {
            await EnterA1();
            await Do("menu", "tap 3.6");
            await Until(() => Current is WaterQualityListView && NotBusy);
            await Do("tap 1");
            // Each pair is a step and the text its save at element 24 must raise. The first step
            // leaves the form as opened, so time of day is asked for first.
            foreach (var (step, message) in new[] { ("show", "time of day"), ("tap 3.1", "pH"), ("type 7 7", "temperature"), ("type 9 25", "oxygen"), ("type 11 5", "weather") })
            {
                await Do(step, "tap 24");
                Assert.Contains(message, LastAlert);
            }

            await Do("menu", "tap 3.1", "tap 6", "tap 1", "tap 18");
            Assert.Contains("at least one field", LastAlert);
            // 501 characters is one over the 500 limit the message names.
            await Do("type 4 " + new string('x', 501), "tap 18");
            Assert.Contains("at most 500", LastAlert);

            await Do("menu", "tap 3.1", "tap 5");
            await Until(() => Current is ExpenseTransactionListView && NotBusy);
            await Do("tap 1");
            await Until(() => Current is ExpenseTransactionCreateView && NotBusy);
            await Do("tap 6");
            Assert.Contains("select an expense", LastAlert);
            await Do("tap 3", "tap 2");
            Assert.Contains("expense name", LastAlert);
            // A type is added and the form returned to with back. The save then fails only on the
            // cost.
            await Do("type 1 Exp " + Letters(), "tap 2", "back", "tap 6");
            Assert.Contains("Invalid cost", LastAlert);

            await Do("menu", "tap 3.7", "tap 2", "tap 1");
            await Until(() => Current is EmployeeListView && NotBusy);
            await Do("tap 1", "tap 7");
            Assert.Contains("employee name", LastAlert);
            await Do("type 3 emp " + Letters(), "tap 7");
            Assert.Contains("ID number", LastAlert);

            await Do("menu", "tap 3.7", "tap 6", "tap 1");
            await Until(() => Current is VehicleListView && NotBusy);
            // The vehicle form checks its name before its type.
            await Do("tap 1", "tap 3");
            Assert.Contains("vehicle name", LastAlert);
            await Do("type 2 51E-" + Letters(), "tap 3");
            Assert.Contains("vehicle type", LastAlert);
        }
    }
}
