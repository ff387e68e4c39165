/*
 * UI and service tests for feeds, suppliers, feed in/out records, feed prices, inventory and the
 * feed search popup. A per-instance tag is appended to every code, so the tests can filter lists
 * and server queries down to their own records. Fixtures are created through IFeedService and
 * related services, and the forms are driven with scripted commands. Because the feed list loads
 * more pages whenever its last row counts as shown, Settle waits for the list to stop changing
 * before a search is typed.
 */
using Host;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.ViewModels;
using PoutryApps.ViewModels.Feed;
using PoutryApps.ViewModels.Feed.FeedPrice;
using PoutryApps.Views;
using PoutryApps.Views.Feed;
using PoutryApps.Views.Feed.FeedPrice;
using PoutryApps.Views.FeedSupplier;
using Xunit;

namespace PoutryApps.Tests
{
    public class FeedTests : AppTest
    {
        /// <summary>
        /// Six uppercase hex characters from a new Guid, one per test instance, used as the suffix
        /// of every feed and supplier code the test makes.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant();

        /// <summary>The number ("4.2") of the first list or picker item showing the text.</summary>
        private string Item(string text) => Screen.Split('\n').First(l => l.StartsWith("    ") && l.Contains(text)).Trim().Split(' ')[0];

        private static IFeedService Feeds => AppContainer.Resolve<IFeedService>();

        /// <summary>
        /// Creates a feed named "Feed " plus its code and copies back the server Guid, so later
        /// checks can compare against it.
        /// </summary>
        private async Task<FeedModel> NewFeed(string code)
        {
            var feed = new FeedModel { FeedCode = code, FeedName = "Feed " + code };
            feed.Guid = (await Feeds.CreateFeedAsync(feed)).Guid;
            return feed;
        }

        /// <summary>Opens the Feed menu from the home page, then its button.</summary>
        private async Task OpenFeedMenu(int button)
        {
            // Tile 3 on the home page opens the Feed menu; its buttons 1 to 5 lead to feeds,
            // prices, feed out, feed in and inventory.
            await EnterMain();
            await Do("tap 3");
            await Until(() => Current is FeedMenuView);
            await Do($"tap {button}");
        }

        /// <summary>On a create/detail form: opens the feed search popup, searches the code and picks the feed.</summary>
        private async Task PickFeed(string popupButton, string code)
        {
            await Do($"tap {popupButton}");
            await Until(() => Current is FeedListSearchView);
            // Settles before typing, since a page still loading under the old key would be
            // appended to the search result.
            await Settle();
            await Do($"type 1 {code}");
            // Waits until the search returns exactly one item with the code. Item 3.1 is then that
            // feed, and button 4 hands it to the form.
            await Until(() => Screen.Contains("List: 1 items") && Screen.Contains(code));
            await Do("tap 3.1", "tap 4");
        }

        /// <summary>
        /// Lets a feed list page in until it stops growing: the host counts every listed row as on screen, so each
        /// last row loads the next page. A search typed meanwhile would get the old key's page appended.
        /// </summary>
        private async Task Settle()
        {
            string shown;
            do
            {
                // Takes the screen text, waits for the app to go idle, pauses 300 ms and waits
                // again. The loop ends only when two snapshots taken this way are identical.
                shown = Screen;
                await Idle();
                // The pause gives a page triggered by the last row time to start loading before
                // the next snapshot.
                await Task.Delay(300);
                await Idle();
            }
            while (Screen != shown);
        }

        [Fact]
        public async Task Feeds_CreateTwoWithANewSupplier_EditAndDeleteOne()
        {
            await OpenFeedMenu(1);
            await Until(() => Current is FeedListView);
            await Do("tap 1");
            await Until(() => Current is FeedCreateView);

            // Button 4 opens supplier creation from the feed form, and the new supplier comes back
            // already picked.
            await Do("tap 4");
            Assert.IsType<FeedSupplierCreateView>(Current);
            await Do($"type 1 Sup{_tag}", "tap 2", "tap 3");
            await Until(() => Current is FeedCreateView && Screen.Contains($"Picker Feed supplier: Sup{_tag}"));
            await Do($"type 1 A{_tag}", "type 2 Starter", "tap 5");
            // A blank feed code shows the form was cleared after the save. The second feed must
            // then pick the supplier from the picker itself.
            await Until(() => Screen.Contains("Entry Feed code: \n"));
            await Do($"type 1 B{_tag}", "type 2 Grower", $"tap {Item("Sup" + _tag)}", "tap 5");
            await Until(() => Screen.Contains("Entry Feed code: \n"));
            // Three saves: the supplier and the two feeds.
            Assert.Equal(3, Alerts.Count(a => a.Contains("Data saved")));

            // The list shows the added feeds at once, each with the supplier picked for it.
            await Do("back");
            // Both new feeds are already in the list, each with its supplier, before any reload.
            Assert.Contains($"A{_tag} | Feed supplier | Sup{_tag}", Screen);
            Assert.Contains($"B{_tag} | Feed supplier | Sup{_tag}", Screen);
            await Settle();
            await Do($"type 2 {_tag}");
            await Until(() => Screen.Contains("List: 2 items") && Screen.Contains($"B{_tag} | Feed supplier | Sup{_tag}"));

            await Do($"tap {Item("A" + _tag)}");
            await Until(() => Current is FeedDetailView && Screen.Contains($"Picker Feed supplier: Sup{_tag}"));
            await Do($"type 2 C{_tag}", "tap 8");
            await Until(() => Current is FeedListView && Screen.Contains($"C{_tag} | Feed supplier | Sup{_tag}"));

            await Do($"tap {Item("C" + _tag)}");
            await Until(() => Current is FeedDetailView);
            await Do("tap 9");
            await Until(() => Current is FeedListView && !Screen.Contains("C" + _tag));
            // Asks the server directly for the first page matching the tag: of the three feeds
            // only B remains.
            Assert.Equal(new[] { "B" + _tag }, (await Feeds.GetFeedsAsync(0, _tag)).Select(f => f.FeedCode));
        }

        [Fact]
        public async Task FeedList_PagesBySkip_SearchesByKey_BlankKeyIsNoFilter()
        {
            await EnterMain();
            // Twenty-two feeds with two-digit numbers, so codes P...-01 to P...-22 share the tag.
            for (int i = 1; i <= 22; i++)
                await NewFeed($"P{_tag}-{i:00}");

            // Skipping 20 with a lowercase key returns only the last two, -21 and -22, so the
            // key's case does not matter here.
            Assert.Equal(new[] { $"P{_tag}-21", $"P{_tag}-22" }, (await Feeds.GetFeedsAsync(20, _tag.ToLowerInvariant())).Select(f => f.FeedCode));
            // A whitespace-only key gives the same first page as null, so it does not filter.
            Assert.Equal((await Feeds.GetFeedsAsync(0, null)).Select(f => f.Guid), (await Feeds.GetFeedsAsync(0, "  ")).Select(f => f.Guid));
            Assert.Empty(await Feeds.GetFeedsAsync(0, "NO-SUCH-" + _tag));

            // The rows drawn while the list loads don't load more; scrolling it to its end does.
            await Do("tap 3");
            // The first page holds 20 rows, and drawing them must not load a second page.
            await DoShowing("tap 1", "List: 20 items");
            // Scrolling to the list's end loads the next page, so the count leaves 20.
            await Do("scroll 4");
            await Until(() => !Screen.Contains("List: 20 items"));
            await Settle();
            // Refresh reloads the first page.
            await DoShowing("tap 3", "List: 20 items");

            // A search replaces the list with its first page; its last row coming on screen loads the next.
            await Do($"type 2 {_tag}");
            // The search's first page holds 20 of the 22 tagged feeds. The count reaches 22 only
            // once its last row comes on screen and loads the next page.
            await Until(() => Screen.Contains("List: 22 items") && Screen.Contains($"P{_tag}-22"));
        }

        [Fact]
        public async Task FeedIn_CreateWithAQuickCreatedFeed_EditAndDelete()
        {
            await EnterMain();
            await AppContainer.Resolve<IFeedSupplierService>().CreateFeedSupplierAsync(new FeedSupplierModel { FeedSupplierName = "Sup" + _tag });
            await Do("tap 3", "tap 4");
            await Until(() => Current is FeedInListView);
            await Do("tap 1");
            await Until(() => Current is FeedInCreateView);

            await Do("tap 5");
            await Until(() => Current is FeedListSearchView);
            // Button 5 of the search popup opens quick feed creation, whose supplier picker lists
            // the supplier created above.
            await Do("tap 5");
            await Until(() => Current is FeedCreatePopupView && Screen.Contains("Sup" + _tag));
            await Do($"type 1 Q{_tag}", $"tap {Item("Sup" + _tag)}", "tap 5", "tap 6");
            // After the quick create, the search lists the new feed as item 3.1, and button 4
            // hands it to the feed-in form.
            await Until(() => Current is FeedListSearchView && Screen.Contains($"3.1 Feed code | Q{_tag}"));
            await Do("tap 4");
            Assert.Contains($"Entry Select a feed: Q{_tag}", Screen);
            await Do("type 7 125.5", "type 8 Truck 1", "tap 10");
            Assert.Contains(Alerts, a => a.Contains("Data saved"));
            // The feed field is blank again after saving, so the form resets for the next record.
            Assert.Contains("Entry Select a feed: \n", Screen);

            await Do("back");
            await Until(() => Current is FeedInListView && Screen.Contains($"Q{_tag} | Total weight: 125.5(kg)"));
            await Do($"tap {Item("Q" + _tag)}");
            await Until(() => Current is FeedInDetailView && Screen.Contains("Truck 1"));
            // On the detail form the weight is field 6, 9 saves and, below, 10 deletes.
            await Do("type 6 200", "tap 9");
            await Until(() => Current is FeedInListView && Screen.Contains($"Q{_tag} | Total weight: 200(kg)"));

            await Do($"tap {Item("Q" + _tag)}");
            await Until(() => Current is FeedInDetailView);
            await Do("tap 10");
            await Until(() => Current is FeedInListView && !Screen.Contains("Q" + _tag));
            var house = AppContainer.Resolve<IFarmHouseService>().CachedFarmHouseGuid;
            // Checks the server's feed-in list for the cached current house.
            Assert.DoesNotContain(await AppContainer.Resolve<IFeedInService>().GetFeedInsAsync(house), f => f.FeedCode == "Q" + _tag);
        }

        [Fact]
        public async Task FeedOut_CreateEditAndDelete()
        {
            await OpenFeedMenu(3);
            await NewFeed("O" + _tag);
            await Until(() => Current is FeedOutListView);
            await Do("tap 1");
            await Until(() => Current is FeedOutCreateView);
            // On the feed-out form button 5 opens the search popup; the weight goes in field 7 and
            // 9 saves.
            await PickFeed("5", "O" + _tag);
            await Do("type 7 40", "tap 9");
            Assert.Contains(Alerts, a => a.Contains("Data saved"));

            await Do("back");
            await Until(() => Current is FeedOutListView && Screen.Contains($"O{_tag} | Total weight: 40(kg)"));
            await Do($"tap {Item("O" + _tag)}");
            await Until(() => Current is FeedOutDetailView && Screen.Contains("O" + _tag));
            await Do("type 6 45", "tap 8");
            await Until(() => Current is FeedOutListView && Screen.Contains($"O{_tag} | Total weight: 45(kg)"));

            await Do($"tap {Item("O" + _tag)}");
            await Until(() => Current is FeedOutDetailView);
            await Do("tap 9");
            await Until(() => Current is FeedOutListView && !Screen.Contains("O" + _tag));
            var house = AppContainer.Resolve<IFarmHouseService>().CachedFarmHouseGuid;
            Assert.DoesNotContain(await AppContainer.Resolve<IFeedOutService>().GetFeedOutsAsync(house), f => f.FeedCode == "O" + _tag);
        }

        [Fact]
        public async Task FeedPrice_CreateEditAndDelete()
        {
            await OpenFeedMenu(2);
            await NewFeed("R" + _tag);
            await Until(() => Current is FeedPriceStandardListView);
            await Do("tap 1");
            await Until(() => Current is FeedPriceStandardCreateView);
            // On the price form button 2 opens the search popup; the price goes in field 4 and 5
            // saves.
            await PickFeed("2", "R" + _tag);
            await Do("type 4 12500", "tap 5");
            Assert.Contains(Alerts, a => a.Contains("Data saved"));

            await Do("back");
            await Until(() => Current is FeedPriceStandardListView && Screen.Contains($"R{_tag} | Feed price | 12500 (VND/kg)"));
            await Do($"tap {Item("R" + _tag)}");
            await Until(() => Current is FeedPriceStandardDetailView && Screen.Contains("R" + _tag));
            await Do("type 4 13000", "tap 5");
            await Until(() => Current is FeedPriceStandardListView && Screen.Contains($"R{_tag} | Feed price | 13000 (VND/kg)"));

            await Do($"tap {Item("R" + _tag)}");
            await Until(() => Current is FeedPriceStandardDetailView);
            await Do("tap 6");
            await Until(() => Current is FeedPriceStandardListView && !Screen.Contains("R" + _tag));
            // The stored prices are queried with the farm setting, and the deleted price must not
            // be among them.
            var farm = AppContainer.Resolve<PoutryApps.Services.General.ISettingService>().FarmGuidSetting;
            Assert.DoesNotContain(await AppContainer.Resolve<IFeedPriceStandardService>().GetFeedPriceStandardsByHouseGuid(farm), p => p.FeedCode == "R" + _tag);
        }

        [Fact]
        public async Task FeedInventory_ShowsTheHouseTotalsInAndOutPerFeed()
        {
            await EnterMain();
            var house = AppContainer.Resolve<IFarmHouseService>().CachedFarmHouseGuid;
            // Whichever seeded house is not current becomes the other house, whose records must
            // not count.
            var other = house == "b1000000-0000-4000-8000-000000000002" ? "b1000000-0000-4000-8000-000000000003" : "b1000000-0000-4000-8000-000000000002";
            var feed = await NewFeed("I" + _tag);
            var feedIn = AppContainer.Resolve<IFeedInService>();
            // The current house receives 100 and 50.5 kg; the 999 kg sent to the other house must
            // be left out.
            foreach (var (where, kg) in new[] { (house, 100.0), (house, 50.5), (other, 999.0) })
                await feedIn.CreateFeedInAsync(new FeedInModel(where) { FeedGuid = feed.Guid, FeedCode = feed.FeedCode, TotalWeight = kg });
            await AppContainer.Resolve<IFeedOutService>().CreateFeedOutAsync(new FeedOutModel(house) { FeedGuid = feed.Guid, FeedCode = feed.FeedCode, TotalWeight = 30 });

            await Do("tap 3", "tap 5");
            await Until(() => Current is FeedInventoryView && Screen.Contains("I" + _tag));
            // Received 150.5 minus 30 used gives 120.5 in stock.
            Assert.Contains($"Feed code: I{_tag} | In stock: 120.5(kg) | Received: 150.5(kg) | Used: 30(kg)", Screen);
        }

        [Fact]
        public async Task FeedFiltered_FillsTheOpenForm_EmptyPickKeepsIt_SavedDetailTakesNoLaterPick()
        {
            await EnterMain();
            var first = await NewFeed("X" + _tag);
            await NewFeed("Y" + _tag);
            await Do("tap 3", "tap 4");
            await Until(() => Current is FeedInListView);
            await Do("tap 1");
            await Until(() => Current is FeedInCreateView);

            await PickFeed("5", "X" + _tag);
            Assert.Contains($"Entry Select a feed: X{_tag}", Screen);
            // Reopening the search and confirming with button 4 without picking anything keeps X
            // on the form.
            await Do("tap 5");
            await Until(() => Current is FeedListSearchView);
            await Do("tap 4");
            Assert.Contains($"Entry Select a feed: X{_tag}", Screen);
            await Do("type 7 10", "tap 10", "back");
            await Until(() => Current is FeedInListView && Screen.Contains("X" + _tag));

            // The saved detail hands its record to the list; a pick made later elsewhere must not change it.
            await Do($"tap {Item("X" + _tag)}");
            await Until(() => Current is FeedInDetailView && Screen.Contains("X" + _tag));
            // Saves the detail unchanged and returns to the list.
            await Do("tap 9");
            await Until(() => Current is FeedInListView);
            await Do("tap 1");
            await Until(() => Current is FeedInCreateView);
            // A pick made on a new create form that is then left unsaved must not reach the saved
            // X record.
            await PickFeed("5", "Y" + _tag);
            await Do("back");
            await Do($"tap {Item("X" + _tag)}");
            await Until(() => Current is FeedInDetailView);
            Assert.Contains($"Entry Select a feed: X{_tag}", Screen);
            // Checks the detail's view model too, so the Guid behind the shown code is still the
            // first feed's.
            Assert.Equal(first.Guid, ((FeedInDetailViewModel)Ui(() => Current.BindingContext)).FeedGuid);
        }

        [Fact]
        public async Task Delete_OfARecordWithoutGuid_ShowsRecordNotFound_DecliningDoesNothing()
        {
            await EnterMain();
            // Builds the four detail view models on the UI thread over new, empty models that have
            // no Guid.
            var forms = Ui(() =>
            {
                var feedPage = new FeedDetailView();
                var feedInPage = new FeedInDetailView();
                var feedOutPage = new FeedOutDetailView();
                var pricePage = new FeedPriceStandardDetailView();
                return new[]
                {
                    (System.Windows.Input.ICommand)new FeedUpdateViewModel(feedPage, new FeedModel(), 0).DeleteCommand,
                    new FeedInDetailViewModel(feedInPage, new FeedInModel(), 0).DeleteCommand,
                    new FeedOutDetailViewModel(feedOutPage, new FeedOutModel(), 0).DeleteCommand,
                    new FeedPriceStandardDetailViewModel(pricePage, new FeedPriceStandardModel(), 0).DeleteCommand
                };
            });
            await Idle();
            // Clears the log, so only alerts raised by the deletes below are counted.
            HostPlatform.Log.Clear();

            // The queued "no" declines the first delete's confirmation, so no record-not-found
            // alert follows.
            HostPlatform.Answers.Enqueue("no");
            Ui(() => { forms[0].Execute(null); return 0; });
            await Idle();
            Assert.DoesNotContain(Alerts, a => a.Contains("Record not found"));

            // With no answer queued, every delete goes ahead. Each finds no Guid and alerts
            // "Failed: Record not found", four in all.
            foreach (var delete in forms)
            {
                Ui(() => { delete.Execute(null); return 0; });
                await Idle();
            }
            Assert.Equal(4, Alerts.Count(a => a.Contains("Failed: Record not found")));
        }
    }
}
