/*
 * Tests poultry records end to end: chick placements, removals, weighings, sales with photos, sale
 * confirmation, the transaction history and the form rules. Helpers place chicks or create sales
 * through the data services, so pages have breeds and records to show. Screen commands then drive
 * the pages, and the tests check both the screen text and what the services return. Random sizes,
 * counts and unique names make each test's rows easy to tell apart from earlier runs on the same
 * seeded houses HouseA1, HouseA2 and HouseB1.
 */
using Host;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.ViewModels;
using PoutryApps.Views;
using Xunit;

namespace PoutryApps.Tests
{
    public class ChickenTests : AppTest
    {
        private const string HouseA1 = "b1000000-0000-4000-8000-000000000001";
        private const string HouseA2 = "b1000000-0000-4000-8000-000000000002";
        private const string HouseB1 = "b1000000-0000-4000-8000-000000000003";
        /// <summary>
        /// A single shared generator picks the random counts and sizes that make rows unique.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// Adds a dash and the first six hex characters of a new GUID to the prefix, for example
        /// "Breed-3f9a1c".
        /// </summary>
        private static string Unique(string prefix) => prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);

        private static T Service<T>() => AppContainer.Resolve<T>();

        /// <summary>The number of the first element ("4") or list/picker item ("3.2") showing the text.</summary>
        private string Number(string text, bool item) =>
            Screen.Split('\n').Skip(1).First(l => l.StartsWith("    ") == item && l.Contains(text)).Trim().Split(' ')[0].Trim('[', ']');

        private Task Tap(string text) => Do("tap " + Number(text, false));

        private Task TapItem(string text) => Do("tap " + Number(text, true));

        private async Task OpenChickenMenu()
        {
            // The chicken menu is reached from the side menu: first "Poultry home", then its
            // "Broilers" tile.
            await Do("menu");
            await TapItem("Poultry home");
            await Until(() => Current is HomePage);
            await Tap("Broilers");
            await Until(() => Current is ChickenMenuView);
        }

        /// <summary>A new breed placed in the house, so the house's breed pickers offer it.</summary>
        private static async Task<BreedingModel> PlaceChicks(string house, int count)
        {
            var breeding = new BreedingModel { BreedingName = Unique("Breed") };
            // The created breed's identifier is copied back, so the placement and the caller both
            // refer to the saved breed.
            breeding.Guid = (await Service<IBreedingService>().CreateBreedingAsync(breeding)).Guid;
            // The price scales with the count, so 100 chicks cost 500000.
            await Service<IChickenInService>().CreateChickenInAsync(new ChickenInModel(house) { NoChickenIn = count, BreedingGuid = breeding.Guid, TotalPriceOfFingerling = count * 5000 });
            return breeding;
        }

        private static async Task<string> Sell(string house, int quantity, DateTime? date = null)
        {
            // The numbers agree with each other: each bird weighs 2 kg at 30000 a kg, so revenue
            // is quantity times 60000. For example, 100 birds bring 6000000.
            var sale = new ChickenSoldModel(house) { TransactionDate = date ?? DateTime.Now, TotalQuantity = quantity, HarvestingSize = 2000, TotalWeightOfType1 = quantity * 2, PriceOfType1 = 30000, TotalRevenue = quantity * 60000 };
            return (await Service<IChickenSoldService>().CreateChickenSoldAsync(sale)).Guid;
        }

        [Fact]
        public async Task ChickenIn_WithNewBreedAndSupplier_IsCreatedWithGps_EditedAndDeleted()
        {
            var breed = Unique("Breed");
            var supplier = Unique("Supplier");
            // The coordinates in POUTRY_GPS are expected to be stored on the new placement, as
            // checked further down.
            Environment.SetEnvironmentVariable("POUTRY_GPS", "21.0285,105.8542");
            await EnterMain();
            await Tap("Chicks in");
            await Until(() => Current is ChickenInListView);
            await Do("tap 1");
            await Until(() => Current is ChickenInCreateView);

            // A new breed and a new supplier are each added from their picker and then chosen, so
            // both pickers must show the new names.
            await Do("tap 11", "type 1 " + breed, "tap 2", "tap 3", "tap 13", "type 1 " + supplier, "tap 2", "tap 3");
            Assert.Contains("Picker Breed: " + breed, Screen);
            Assert.Contains("Picker Supplier: " + supplier, Screen);
            await Do("type 9 1234", "type 15 6170000");
            await Tap("Submit");
            // Three saves are expected: the new breed, the new supplier and the placement.
            Assert.Equal(3, Alerts.Count(a => a.Contains("Data saved")));
            // A placement saved for another house stays out of this house's list.
            await Do("tap 1.2", "type 9 4321", "type 15 100000");
            await TapItem(breed);
            await Tap("Submit");
            Assert.Equal(4, Alerts.Count(a => a.Contains("Data saved")));
            await Do("back");
            await Until(() => Screen.Contains(breed + ": 1234"));
            Assert.DoesNotContain(breed + ": 4321", Screen);
            Assert.Contains(await Service<IChickenInService>().GetChickenInsAsync(HouseA2), c => c.BreedingName == breed && c.NoChickenIn == 4321);

            var saved = (await Service<IChickenInService>().GetChickenInsAsync(HouseA1)).Single(c => c.BreedingName == breed);
            // The variable is cleared once the placement is saved, so later tests get no
            // coordinates.
            Environment.SetEnvironmentVariable("POUTRY_GPS", null);
            Assert.Equal(supplier, saved.Supplier);
            Assert.Equal((21.0285, 105.8542), (saved.Latitude, saved.Longitude));

            // The trailing ": " matches the list row "breed: count" and not the breed picker line.
            await TapItem(breed + ": ");
            await Until(() => Current is ChickenInDetailView && Screen.Contains("Picker Supplier: " + supplier) && Screen.Contains("Picker Breed: " + breed));
            await Do("type 8 1200");
            await Tap("Submit");
            await Until(() => Screen.Contains(breed + ": 1200"));

            await TapItem(breed + ": ");
            await Until(() => Current is ChickenInDetailView);
            // Deleting must remove the row from the list and the record from the service.
            await Tap("Delete");
            await Until(() => Current is ChickenInListView && !Screen.Contains(breed));
            Assert.DoesNotContain(await Service<IChickenInService>().GetChickenInsAsync(HouseA1), c => c.BreedingName == breed);
        }

        [Fact]
        public async Task ChickenRemoval_IsCreatedEditedAndDeleted()
        {
            var dead = _random.Next(100, 999);
            await EnterMain();
            await OpenChickenMenu();
            await Tap("Chicken removal");
            await Until(() => Current is ChickenRemovalListView);
            await Do("tap 1");
            // The view is awaited until the removal methods, such as Incineration, have loaded
            // into the picker.
            await Until(() => Current is ChickenRemovalView && Screen.Contains("Incineration"));

            await Do($"type 6 {dead}", "type 8 2");
            await TapItem("Burial");
            await Tap("Submit");
            Assert.Contains(Alerts, a => a.Contains("Data saved"));
            await Do("back");
            // The list row is expected to show Total as the sum of dead and removed birds, for
            // example 345 dead and 2 removed give 347.
            await Until(() => Screen.Contains($"Dead: {dead} | Removed: 2 | Total: {dead + 2}"));

            await TapItem($"Dead: {dead} |");
            await Until(() => Current is ChickenRemovalDetailView && Screen.Contains("Picker: Burial"));
            // Field numbers differ on the detail page. Here 4 is the dead count, and 8.3 picks the
            // third removal method, which is checked below as id 3.
            await Do("type 4 " + (dead + 1), "tap 8.3");
            await Tap("Submit");
            await Until(() => Screen.Contains($"Dead: {dead + 1} | Removed: 2"));
            var saved = (await Service<IChickenRemovalService>().GetChickenRemovalsAsync(HouseA1)).Single(r => r.NoOfDead == dead + 1);
            Assert.Equal(3, saved.RemovalMethodId);

            await TapItem($"Dead: {dead + 1} |");
            await Until(() => Current is ChickenRemovalDetailView);
            await Tap("Delete");
            await Until(() => Current is ChickenRemovalListView && !Screen.Contains($"Dead: {dead + 1} |"));
        }

        [Fact]
        public async Task ChickenWeight_TwoSamplesFromOneForm_AreEditedAndDeleted()
        {
            var size = _random.Next(100, 999);
            // House 3 is HouseB1, where the new breed is placed, so its picker offers that breed.
            await EnterMain(house: 3);
            var breeding = await PlaceChicks(HouseB1, 100);
            await Tap("Weighing");
            await Until(() => Current is ChickenWeightListView);
            await Do("tap 1");
            await Until(() => Current is ChickenWeightView && Screen.Contains(breeding.BreedingName));
            await TapItem(breeding.BreedingName);

            // A sample set back to 0 leaves the average.
            await Do("type 7 1.8", "type 9 2", "type 11 3", "type 11 0", $"type 15 {size}");
            Assert.Contains("Entry: 1.9", Screen);
            await Tap("Submit");
            // The form keeps the breed for the next sample.
            await Do("type 7 2.4", $"type 15 {size + 1}");
            await Tap("Submit");
            Assert.Equal(2, Alerts.Count(a => a.Contains("Data saved")));
            await Do("back");
            await Until(() => Screen.Contains($"{breeding.BreedingName} | Average weight : 1.9 (kg) | Harvest size : {size} (g)")
                && Screen.Contains($"{breeding.BreedingName} | Average weight : 2.4 (kg) | Harvest size : {size + 1} (g)"));

            await TapItem($"Harvest size : {size} (g)");
            await Until(() => Current is ChickenWeightDetailView && Screen.Contains("Picker Breed: " + breeding.BreedingName));
            await Do("type 10 2.2");
            await Tap("Submit");
            // An average of 2 follows if the 2 kg sample becomes 2.2: (1.8 + 2.2) / 2 = 2.
            await Until(() => Screen.Contains($"Average weight : 2 (kg) | Harvest size : {size} (g)"));

            await TapItem($"Harvest size : {size + 1} (g)");
            await Until(() => Current is ChickenWeightDetailView);
            await Tap("Delete");
            await Until(() => Current is ChickenWeightListView && !Screen.Contains($"Harvest size : {size + 1} (g)"));
        }

        [Fact]
        public async Task ChickenSold_WithPhotoAndSlaughterHouse_IsListedEditedAndDeleted()
        {
            var size = _random.Next(2001, 2999);
            // A small file with a .jpg name goes in the temp folder, and the host's file picker is
            // given it through the queued answer.
            var photo = Path.Combine(Path.GetTempPath(), Unique("sale") + ".jpg");
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            await EnterMain(house: 3);
            // Two breeds in the house; the sale takes the one listed last.
            var breeding = new[] { await PlaceChicks(HouseB1, 500), await PlaceChicks(HouseB1, 500) }.OrderBy(b => b.BreedingName.ToLowerInvariant()).Last();
            await Tap("Harvest");
            await Until(() => Current is ChickenSoldListView);
            await Do("tap 1");
            // The view is awaited until the breed list and the slaughterhouse list (with Hóc Môn)
            // have both loaded.
            await Until(() => Current is ChickenSoldView && Screen.Contains(breeding.BreedingName) && Screen.Contains("Hóc Môn"));

            await TapItem(breeding.BreedingName);
            // A grade weight set back to 0 leaves the revenue.
            await Do($"type 9 {size}", "type 11 100", "type 17 30000", "type 13 50", "type 19 20000", "type 13 0");
            await TapItem("Hóc Môn");
            await Tap("Sale photos");
            await Until(() => Current is ChickenSoldImageView);
            HostPlatform.Answers.Enqueue(photo);
            await Do("tap 1");
            Assert.Contains("List: 1 items", Screen);
            await Do("back");
            await Tap("Submit");
            Assert.Contains(Alerts, a => a.Contains("Data saved"));
            // After a save the receiver picker is expected to be empty again.
            Assert.Contains("Picker Receiver: \n", Screen);
            await Do("back");
            await Until(() => Screen.Contains($"{breeding.BreedingName} | {size} (gram) | 3000000 (VND)"));

            var sale = (await Service<IChickenSoldService>().GetChickenSoldsAsync(HouseB1)).Single(s => s.HarvestingSize == size);
            Assert.Equal("c0000000-0000-4000-8000-000000000002", sale.SlaughterHouseGuid);
            // The only stored image address must serve the same bytes that were picked, so the
            // photo is checked as uploaded and not only listed.
            Assert.Equal(File.ReadAllBytes(photo), await new HttpClient().GetByteArrayAsync(Assert.Single(sale.OrderImages)));

            var list = (ChickenSoldListViewModel)Current.BindingContext;
            Ui(() => { list.RefreshCommand.Execute(null); return 0; });
            // The list is refreshed and the test waits for the sale to carry its image before
            // opening it. This way the detail page shows the saved sale's data.
            await Until(() => !list.IsBusy && list.ChickenSoldList.Single(s => s.HarvestingSize == size).OrderImages.Count == 1);
            await TapItem($"{size} (gram)");
            await Until(() => Current is ChickenSoldDetailView && Screen.Contains("Picker Receiver: Lò mổ Hóc Môn"));
            await Do("type 16 31000");
            await Tap("Submit");
            // The price is raised to 31000, so revenue becomes 100 × 31000 = 3100000.
            await Until(() => Screen.Contains($"{breeding.BreedingName} | {size} (gram) | 3100000"));

            await TapItem($"{size} (gram)");
            await Until(() => Current is ChickenSoldDetailView);
            await Tap("Delete");
            await Until(() => Current is ChickenSoldListView && !Screen.Contains($"{size} (gram)"));
            File.Delete(photo);
        }

        [Fact]
        public async Task SoldConfirmation_AdministratorConfirmsOneSaleAndRejectsAnother()
        {
            var confirmed = _random.Next(101, 499);
            // Adding 500 keeps the two quantities apart, so each list row "Total quantity: n"
            // matches only one sale.
            var rejected = confirmed + 500;
            await EnterMain(house: 3);
            var confirmedGuid = await Sell(HouseB1, confirmed, new DateTime(2026, 12, 10));
            var rejectedGuid = await Sell(HouseB1, rejected, new DateTime(2026, 11, 5));
            await OpenChickenMenu();
            await Tap("Sale confirmation");
            await Until(() => Current is ChickenSoldConfirmationListView && Screen.Contains($"Total quantity: {rejected}"));

            // After a page left without acting, the next sale keeps its own date, and a sale left so opens again.
            await TapItem($"Total quantity: {confirmed}");
            await Until(() => Current is ChickenSoldConfirmationView);
            await Do("back");
            await TapItem($"Total quantity: {rejected}");
            await Until(() => Current is ChickenSoldConfirmationView);
            // The entry must show the second sale's own date and not the date of the sale opened
            // before.
            Assert.Contains("Entry: 05/11/2026", Screen);
            await Do("back");
            await TapItem($"Total quantity: {rejected}");
            await Until(() => Current is ChickenSoldConfirmationView);
            await Tap("Reject");
            await Until(() => Current is ChickenSoldConfirmationListView && !Screen.Contains($"Total quantity: {rejected}"));
            await TapItem($"Total quantity: {confirmed}");
            await Until(() => Current is ChickenSoldConfirmationView);
            await Tap("Confirm");
            await Until(() => Current is ChickenSoldConfirmationListView && !Screen.Contains($"Total quantity: {confirmed}"));

            var sales = await Service<IChickenSoldService>().GetChickenSoldsAsync(HouseB1);
            // A confirmed sale is expected to carry status 2 and a rejected sale status 3.
            Assert.Equal(2, sales.Single(s => s.Guid == confirmedGuid).ConfirmationStatusId);
            Assert.Equal(3, sales.Single(s => s.Guid == rejectedGuid).ConfirmationStatusId);
        }

        [Fact]
        public async Task TransactionHistory_CountsInRemovalAndSold_ButNotRejectedSales()
        {
            await EnterMain(house: 2);
            await OpenChickenMenu();
            await Tap("Chicken transactions");
            await Until(() => Current is ChickenTransactionHistoryView && Current.BindingContext is ChickenTransactionViewModel { ChickenTransactionList: not null });
            var viewModel = (ChickenTransactionViewModel)Current.BindingContext;
            // This uses today's history row, or an empty model with zero totals when there is none
            // yet, so "before" works for a house with no entries today.
            ChickenTransactionModel Today() => viewModel.ChickenTransactionList.FirstOrDefault(t => t.TransactionDate.Date == DateTime.Today) ?? new ChickenTransactionModel();
            var before = Ui(Today);

            await PlaceChicks(HouseA2, 500);
            // The removal is made without a breed placement, through the service. Only its dead
            // and removed counts matter here.
            await Service<IChickenRemovalService>().CreateChickenRemovalAsync(new ChickenRemovalModel(HouseA2) { NoOfDead = 7, NoOfRemoval = 3, RemovalMethodId = 1, HandlingBy = "test" });
            await Sell(HouseA2, 100);
            // A second sale of 50 is rejected at once, so it must not count in the totals.
            await Service<IChickenSoldConfirmationService>().RejectChickenSold(await Sell(HouseA2, 50));
            Ui(() => { viewModel.RefreshCommand.Execute(null); return 0; });

            // The test waits until the 500 placed chicks appear, which shows the refresh has
            // picked up the new records.
            await Until(() => Today().TotalIn == before.TotalIn + 500);
            var after = Ui(Today);
            // Remaining grows by 500 − 7 − 3 − 100 = 390. The rejected 50 are counted neither as
            // sold nor as taken out of the remaining birds.
            Assert.Equal((before.TotalDead + 7, before.TotalRemoval + 3, before.TotalSold + 100, before.TotalRemaining + 390),
                (after.TotalDead, after.TotalRemoval, after.TotalSold, after.TotalRemaining));
            Assert.Contains($"Unsold: {after.TotalRemaining} | {after.TotalSold} | {after.TotalDead} | {after.TotalRemoval}", Screen);
        }

        [Fact]
        public async Task Rules_RequiredFields_UnsavedDelete_RejectedSale_AndFarmerWithoutConfirmation()
        {
            await EnterMain("farmer", "farmer123");
            var rejectedGuid = await Sell(HouseA1, 77);
            await Service<IChickenSoldConfirmationService>().RejectChickenSold(rejectedGuid);
            await OpenChickenMenu();
            // A farmer's chicken menu must not offer sale confirmation.
            Assert.DoesNotContain("Sale confirmation", Screen);

            await Tap("Chicken removal");
            await Until(() => Current is ChickenRemovalListView);
            await Do("tap 1");
            await Until(() => Current is ChickenRemovalView && Screen.Contains("Culling"));
            // The first empty submit fails on the quantity. Next the quantity is filled and the
            // handler cleared, so the second submit fails on the handler. Last the handling date
            // is set before the removal date, so the third fails on that.
            await Tap("Submit");
            await Do("type 6 5", "type 15");
            await Tap("Submit");
            await Do("type 15 Tester", "date 12 2000-01-01");
            await Tap("Submit");
            Assert.Equal(new[] { "Invalid quantity", "Please enter who handled it", "The handling date cannot be before the removal date" },
                Alerts.Select(a => a.Substring(a.IndexOf(": ") + 2).Split(" [")[0]));

            HostPlatform.Log.Clear();
            Ui(() =>
            {
                // Each detail view model gets a new, never-saved model and index -1, so every
                // delete is expected to end in "Record not found" and never in a save.
                new ChickenInDetailViewModel(new ChickenInDetailView(), new ChickenInModel(HouseA1), -1).DeleteCommand.Execute(null);
                new ChickenRemovalUpdateViewModel(new ChickenRemovalDetailView(), new ChickenRemovalModel(HouseA1), -1).DeleteCommand.Execute(null);
                new ChickenWeightUpdateViewModel(new ChickenWeightDetailView(), new ChickenWeightModel(HouseA1), -1).DeleteCommand.Execute(null);
                new ChickenSoldUpdateViewModel(new ChickenSoldDetailView(), new ChickenSoldModel(HouseA1), -1).DeleteCommand.Execute(null);
                return 0;
            });
            await Until(() => Alerts.Count(a => a.Contains("Record not found")) == 4);
            Assert.DoesNotContain(Alerts, a => a.Contains("Data saved"));

            await Do("back", "back");
            await Tap("Chicken sales");
            await Until(() => Current.BindingContext is ChickenSoldListViewModel { ChickenSoldList: not null } list && list.ChickenSoldList.Any(s => s.Guid == rejectedGuid));
            var sales = (ChickenSoldListViewModel)Current.BindingContext;
            // The rejected sale is opened by setting the selection on the view model, since
            // nothing on screen names it uniquely.
            Ui(() => sales.SelectedChickenSold = sales.ChickenSoldList.Single(s => s.Guid == rejectedGuid));
            await Until(() => Current is ChickenSoldDetailView && Screen.Contains("Sale photos"));
            // A rejected sale opens read-only: its photos can be viewed, but there is no Submit or
            // Delete button.
            Assert.DoesNotContain("Submit", Screen);
            Assert.DoesNotContain("Delete", Screen);
        }
    }
}
