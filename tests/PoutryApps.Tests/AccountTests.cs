/*
 * Drives the app through scripted screen commands to check login, fingerprint login, farm and
 * house choice, navigation, registration, password change and language switching. Each test starts
 * from the app's first page and moves by "type", "tap", "menu" and "back" commands, which name
 * fields, buttons and list items by the numbers shown on screen. After each step it waits for the
 * expected page type or screen text and then checks the raised alerts. Tests that change shared
 * server or app state undo it in a finally block, so later tests still find the seeded accounts
 * and English texts.
 */
using Host;
using PoutryApps.Builders;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.ViewModels.FarmHouse;
using PoutryApps.ViewModels.Register;
using PoutryApps.Views;
using PoutryApps.Views.Farm;
using PoutryApps.Views.FarmHouse;
using PoutryApps.Views.Reports;
using PoutryApps.Views.WaterQuality;
using Xunit;

namespace PoutryApps.Tests
{
    public class AccountTests : AppTest
    {
        [Fact]
        public async Task LogIn_GoodPasswordReachesFarmPage_EmptyOrWrongOneDoesNot()
        {
            // Only the user name is typed before tapping login, so the empty password must be
            // refused with a prompt rather than a login attempt.
            await Do("type 1 admin", "tap 4");
            Assert.Contains(Alerts, a => a.Contains("Please enter"));

            await LogIn("admin", "wrong");
            Assert.Contains(Alerts, a => a.Contains("Could not log in"));
            Assert.IsNotType<FarmView>(Current);

            await LogIn();
            await Until(() => Current is FarmView);
            Assert.Contains("Trại gà Bình Minh", Screen);
        }

        [Fact]
        public async Task Fingerprint_NeedsAnEarlierLoginAndTheCurrentTokenPair()
        {
            // Fingerprint login with no earlier password login must be refused, because no stored
            // token pair exists yet.
            await Do("tap 5");
            Assert.Contains(Alerts, a => a.Contains("Log in with your password once"));

            await LogIn("farmer", "farmer123");
            await Until(() => Current is FarmView);
            await Do("tap 4");
            await Until(() => Current is LoginView);

            // The queued "no" answers the fingerprint prompt, so this tap must leave the app on
            // the login page.
            HostPlatform.Answers.Enqueue("no");
            await Do("tap 5");
            Assert.IsType<LoginView>(Current);

            // With no queued answer, the same tap now succeeds and reaches the farm page.
            await Do("tap 5");
            await Until(() => Current is FarmView);
            await Do("tap 4");
            await Until(() => Current is LoginView);

            // A login elsewhere replaces the user's token pair on the server.
            await AppContainer.Resolve<IAuthenticationService>().Authenticate("farmer", "farmer123");
            await Do("tap 5");
            Assert.Contains(Alerts, a => a.Contains("Your session has expired"));
            Assert.IsType<LoginView>(Current);
        }

        [Fact]
        public async Task PickFarm_SearchIgnoresVietnameseMarks_NothingPickedGoesNowhere()
        {
            await LogIn();
            await Until(() => Current is FarmView);
            // The search is expected to ignore Vietnamese marks: "binh minh" matches "Bình Minh"
            // and hides the other farm, and "cg02" alone is enough to show the Cần Giờ farm.
            await Do("type 1 binh minh");
            Assert.Contains("2.1 Farm name | Trại gà Bình Minh", Screen);
            Assert.DoesNotContain("Cần Giờ", Screen);
            await Do("type 1 cg02");
            Assert.Contains("2.1 Farm name | Trại tôm Cần Giờ", Screen);
            // The search is cleared and nothing is picked, so tapping 4 is expected to lead back
            // to the login page.
            await Do("type 1", "tap 4");
            await Until(() => Current is LoginView);

            await LogIn();
            await Until(() => Current is FarmView);
            await Do("tap 2.1", "tap 3");
            await Until(() => Current is FarmHousePopUpView && Screen.Contains("Chuồng A2"));
            // Confirming with no house selected must keep the house pop-up open.
            await Do("tap 2");
            Assert.IsType<FarmHousePopUpView>(Current);
            // The row number on screen is the 1-based position in FarmHouseList, so the found
            // index is shifted by one. For example, index 1 becomes item "1.2".
            var row = Ui(() => ((FarmHousePopUpViewModel)Current.BindingContext).FarmHouseList.ToList().FindIndex(h => h.HouseName == "Chuồng A2")) + 1;
            await Do($"tap 1.{row}", "tap 2");
            await Until(() => Current is AquaHomePage);
            // The chosen house must be cached by its identifier, which is the same one
            // ChickenTests names HouseA2.
            Assert.Equal("b1000000-0000-4000-8000-000000000002", AppContainer.Resolve<IFarmHouseService>().CachedFarmHouseGuid);
            await Do("menu", "tap 3.2");
            await Until(() => Current is FarmView && Screen.Contains("2.2"));
            // Once a house is cached, leaving the farm page from the side menu returns to the
            // house home page instead of the login page.
            await Do("tap 4");
            await Until(() => Current is AquaHomePage);
        }

        [Fact]
        public async Task SideMenuAndHomeTiles_OpenTheirPages_LogoutReturnsToLogin()
        {
            await EnterMain();
            // The array order matches side-menu items 3.1 to 3.7, so entries[i] is the page
            // expected after tapping 3.{i + 1}.
            var entries = new[] { typeof(AquaHomePage), typeof(FarmView), typeof(ReportMenu), typeof(ChangePasswordView), typeof(SettingView), typeof(WaterQualityListView), typeof(HomePage) };
            for (var i = 0; i < entries.Length; i++)
            {
                await Do("menu", $"tap 3.{i + 1}");
                Assert.IsType(entries[i], Current);
            }

            await OpenEachTile(typeof(FarmHouseListView), typeof(EmployeeMenuView), typeof(HouseCleanMenuView), typeof(ChickenMenuView), typeof(DisinfectionMenuView),
                typeof(VehicleMenuView), typeof(FeedMenuView), typeof(MedicationMenuView));
            await Do("menu", "tap 3.1");
            await OpenEachTile(typeof(FarmHouseListView), typeof(ChickenInListView), typeof(FeedMenuView), typeof(ChickenSoldListView), typeof(Views.ExpenseTransaction.ExpenseTransactionListView),
                typeof(Views.FeedBack.FeedBackListView), typeof(AquaConnectReportView), typeof(ChickenWeightListView));

            // Item 3.8 comes after the seven pages, and tapping it logs out.
            await Do("menu", "tap 3.8");
            Assert.IsType<LoginView>(Current);
        }

        private async Task OpenEachTile(params Type[] pages)
        {
            // Tiles are numbered from 1 on the starting page. After each tile the test goes back
            // and waits until the same page object is current again before tapping the next
            // number.
            var home = Current;
            for (var i = 0; i < pages.Length; i++)
            {
                // The page is rendered before the command, and Execute must return null for every
                // tile tap.
                Assert.Null(Ui(() => { Host.Render(); return Host.Execute($"tap {i + 1}"); }));
                await Until(() => Current.GetType() == pages[i]);
                Ui(() => Host.Execute("back"));
                await Until(() => Current == home);
            }
        }

        [Fact]
        public async Task Register_UnknownCodeIsRefused_FormCreatesAUserWhoCanLogIn()
        {
            // An unknown invitation code must raise "Record not found" and keep the user on the
            // code page.
            await Do("tap 6", "type 1 NO-SUCH-CODE", "tap 3");
            Assert.Contains(Alerts, a => a.Contains("Record not found"));
            Assert.IsType<InvitationConfirmationView>(Current);

            await Do("type 1 INV-2024-0001", "tap 3");
            await Until(() => Current is RegistrationView);
            // The form fields are set straight on the view model on the UI thread instead of typed
            // one by one.
            var vm = (RegistrationViewModel)Ui(() => Current.BindingContext);
            // The address gets a random part, so each run registers a new user and never collides
            // with an earlier one.
            var email = $"reg{Guid.NewGuid():N}@farm.vn";
            Ui(() =>
            {
                vm.FullName = "Phạm Văn Đăng";
                vm.IdentityNo = "079123456";
                vm.IdentityProvider = "CA TP.HCM";
                vm.Adress = "1 Lê Lợi";
                vm.PhoneNo = "0909123456";
                vm.Email = email;
                vm.JobTitle = "Chủ trại";
                vm.CustomerNo = "KH-01";
                vm.FarmName = "Trại Đăng Ký";
                return 0;
            });
            // The location pickers cascade. Each list is awaited before its first item is tapped,
            // because the next list only fills once the one before has a choice.
            await Until(() => vm.Countries?.Count > 0);
            await Do("tap 34.1");
            await Until(() => vm.Provinces?.Count > 0);
            await Do("tap 36.1");
            await Until(() => vm.Districts?.Count > 0);
            await Do("tap 38.1");
            await Until(() => vm.Wards?.Count > 0);
            await Do("tap 40.1", "tap 41");
            Assert.Contains(Alerts, a => a.Contains("Registration completed"));
            await Until(() => Current is LoginView);

            // The new user logs in with the email as user name and the identity number as
            // password.
            await LogIn(email, "079123456");
            await Until(() => Current is FarmView && Screen.Contains("Trại Đăng Ký"));
        }

        [Fact]
        public async Task ChangePassword_WrongOldOneChangesNothing_NewOneLogsIn()
        {
            await EnterMain("sale", "sale123");
            await Do("menu", "tap 3.4", "type 2 wrong", "type 3 sale456", "type 4 sale456", "tap 5");
            // A wrong old password must not change anything, so no success alert may appear.
            Assert.DoesNotContain(Alerts, a => a.Contains("password has been changed"));

            await Do("type 2 sale123", "tap 5");
            Assert.Contains(Alerts, a => a.Contains("password has been changed"));
            // Item 3.7 leads back out to the login page.
            await Do("menu", "tap 3.7");
            try
            {
                await LogIn("sale", "sale123");
                Assert.Contains(Alerts, a => a.Contains("Could not log in"));
                await LogIn("sale", "sale456");
                await Until(() => Current is FarmView);
            }
            finally
            {
                var settings = AppContainer.Resolve<ISettingService>();
                // The old password is restored whatever happened above, because other tests still
                // log in as sale with sale123.
                await AppContainer.Resolve<IUserService>().ChangePassword(settings.UserGuidSetting, "sale456", "sale123");
            }
        }

        [Fact]
        public async Task Setting_SwitchesTextsToVietnameseAndBack()
        {
            await EnterMain();
            try
            {
                // On the settings page, 2.2 selects Vietnamese and 2.1 English, and tap 3 applies
                // the choice.
                await Do("menu", "tap 3.5", "tap 2.2", "tap 3");
                await Until(() => Current is AquaHomePage);
                Assert.Contains("Chuồng nuôi", Screen);
                await Do("menu");
                Assert.Contains("Đăng xuất", Screen);
                await Do("tap 3.5", "tap 2.1", "tap 3");
                await Until(() => Current is AquaHomePage);
                Assert.Contains("Houses", Screen);
            }
            finally
            {
                // English is restored in every case, because other tests search the screen for
                // English texts.
                AppContainer.Resolve<ILanguageService>().ChangeLanguage("en-US");
            }
        }
    }
}
