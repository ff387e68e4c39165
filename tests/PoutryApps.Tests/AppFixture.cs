using Host;
using Microsoft.AspNetCore.Builder;
using PoutryApps;
using PoutryApps.Settings;
using PoutryApps.Views;
using PoutryApps.Views.Farm;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace PoutryApps.Tests
{
    /// <summary>
    /// Starts the server stand-in on a free loopback port and the host's platform part, once.
    /// </summary>
    public class AppFixture : IAsyncLifetime
    {
        private WebApplication _server;

        public async Task InitializeAsync()
        {
            _server = Server.ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            APISettings.BaseUrl = _server.Urls.First() + "/";
            HostPlatform.Init();
        }

        public Task DisposeAsync() => _server.StopAsync();
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>
    /// Each test starts the app as a phone would and drives its pages on the UI loop.
    /// </summary>
    [Collection("App")]
    public abstract class AppTest
    {
        protected readonly TextHost Host = new TextHost();

        protected AppTest()
        {
            HostPlatform.Answers.Clear();
            HostPlatform.Log.Clear();
            HostPlatform.InvokeOnUi(() =>
            {
                // A phone starts the app with no popup left open.
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    PopupNavigation.Instance.PopAsync();
                }
                HostPlatform.Start(new App());
            });
        }

        protected static Page Current => HostPlatform.InvokeOnUi(TextHost.CurrentPage);

        protected static T Ui<T>(Func<T> func) => HostPlatform.InvokeOnUi(func);

        /// <summary>Runs a text-host command and waits until the app is idle.</summary>
        protected async Task Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                // A control disabled while its page loads is tapped again once it is enabled.
                string error = null;
                for (var i = 0; i < 100 && (i == 0 || error?.EndsWith("is disabled") == true); i++)
                {
                    if (i > 0)
                    {
                        await Task.Delay(100);
                    }
                    error = Ui(() => { Host.Render(); return Host.Execute(command); });
                }
                Assert.Null(error);
                await Idle();
            }
        }

        /// <summary>
        /// Runs a command and draws the screen while its page loads, as a phone does, until it shows the text:
        /// the rows drawn then have appeared while the page was busy.
        /// </summary>
        protected async Task DoShowing(string command, string shown)
        {
            Assert.Null(Ui(() => { Host.Render(); return Host.Execute(command); }));
            await Until(() => Screen.Contains(shown));
            await Idle();
            Assert.Contains(shown, Screen);
        }

        protected static async Task Idle()
        {
            await Task.Delay(50);
            await HostPlatform.WaitIdleAsync();
        }

        /// <summary>Waits until the condition, read on the UI loop, holds.</summary>
        protected static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 300 && !Ui(condition); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(Ui(condition));
        }

        protected string Screen => Ui(Host.Render);

        protected static string[] Alerts => HostPlatform.Log.Where(l => l.StartsWith("ALERT")).ToArray();

        protected async Task LogIn(string user = "admin", string password = "admin123")
        {
            Assert.IsType<LoginView>(Current);
            await Do("type 1 " + user, "type 2 " + password, "tap 4");
        }

        /// <summary>Logs in, picks the farm and the house by their row numbers, and reaches the main page.</summary>
        protected async Task EnterMain(string user = "admin", string password = "admin123", int farm = 1, int house = 1)
        {
            await LogIn(user, password);
            await PickFarm(farm, house);
        }

        /// <summary>On the farm page: picks the farm and the house by their row numbers, and reaches the main page.</summary>
        protected async Task PickFarm(int farm = 1, int house = 1)
        {
            await Until(() => Current is FarmView && Screen.Contains($"2.{farm} "));
            await Do($"tap 2.{farm}", "tap 3");
            await Until(() => Current is PoutryApps.Views.FarmHouse.FarmHousePopUpView && Screen.Contains($"1.{house} "));
            await Do($"tap 1.{house}", "tap 2");
            await Until(() => Current is AquaHomePage);
        }
    }
}
