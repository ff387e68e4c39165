// Stand-in for the phone's Xamarin.Forms platform: services, the one UI loop, page life cycle, dialogs and devices.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using PoutryApps.Services.General;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public static class HostPlatform
    {
        #region Fields

        private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private static readonly HashSet<Timer> _timers = new HashSet<Timer>();
        private static readonly object _subscriber = new object();
        private static Thread _uiThread;
        private static int _pending;
        private static int _asking;
        private static List<Page> _shown = new List<Page>();

        #endregion

        #region Public API

        /// <summary>Every ALERT/ACTIONSHEET/PROMPT/LOADING/TOAST/FINGERPRINT/CAMERA/EXCEPTION line shown, in order.</summary>
        public static ConcurrentQueue<string> Log { get; } = new ConcurrentQueue<string>();

        /// <summary>Prepared answers for dialogs and devices (yes/no, option number, text, file path); empty = default.</summary>
        public static ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        /// <summary>Writes each shown line; the console host prints it.</summary>
        public static Action<string> Print { get; set; } = _ => { };

        /// <summary>Answers a shown dialog text; null = default (yes, first option, cancelled camera).</summary>
        public static Func<string, Task<string>> Ask { get; set; } = _ => Task.FromResult(Answers.TryDequeue(out var a) ? a : null);

        public static SynchronizationContext UiContext { get; } = new UiSynchronizationContext();

        public static bool IsUiThread => Thread.CurrentThread == _uiThread;

        public static bool IsLoading { get; private set; }

        public static bool IsIdle => _pending == 0 && _asking == 0 && _queue.Count == 0 && !IsLoading;

        public static void Init()
        {
            if (_uiThread != null)
                return;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            _uiThread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _uiThread.Start();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            MessagingCenter.Subscribe<Page, AlertArguments>(_subscriber, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(_subscriber, Page.ActionSheetSignalName, OnActionSheet);
            MessagingCenter.Subscribe<Page, PromptArguments>(_subscriber, Page.PromptSignalName, async (p, a) =>
                a.SetResult(NullIfEmpty(await AskAsync($"PROMPT {a.Title}: {a.Message} [{a.Accept}/{a.Cancel}]"))));
            MessagingCenter.Subscribe<IDialogService, string>(_subscriber, "ShowLoading", (s, text) => { IsLoading = true; Show("LOADING " + text); });
            MessagingCenter.Subscribe<IDialogService>(_subscriber, "HideLoading", s => IsLoading = false);
            MessagingCenter.Subscribe<IDialogService, string>(_subscriber, "ShowToast", (s, text) => Show("TOAST " + text));
            CrossFingerprint.Current = new HostFingerprint();
            CrossMedia.Current = new HostMedia();
        }

        /// <summary>Makes the application current and starts it, as a phone head does.</summary>
        public static void Start(Application app)
        {
            Application.Current = app;
            app.SendStart();
        }

        /// <summary>Queues work on the UI loop (counted as pending until it ran).</summary>
        public static void Post(Action action)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add(() =>
            {
                try { action(); }
                finally { Interlocked.Decrement(ref _pending); }
            });
        }

        public static T InvokeOnUi<T>(Func<T> func)
        {
            if (IsUiThread)
                return func();
            var tcs = new TaskCompletionSource<T>();
            _queue.Add(() =>
            {
                try { tcs.SetResult(func()); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task.GetAwaiter().GetResult();
        }

        public static void InvokeOnUi(Action action) => InvokeOnUi(() => { action(); return 0; });

        public static Task RunOnUi(Func<Task> func) => RunOnUi(async () => { await func(); return 0; });

        public static Task<T> RunOnUi<T>(Func<Task<T>> func)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try { tcs.SetResult(await func()); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }

        /// <summary>Waits until the UI queue is empty, no dialog waits and no loading shows, for quietMs on end.</summary>
        public static async Task WaitIdleAsync(int quietMs = 200, int timeoutMs = 15000)
        {
            var total = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            Post(() => { });
            while (total.ElapsedMilliseconds < timeoutMs && quiet.ElapsedMilliseconds < quietMs)
            {
                if (!IsIdle)
                    quiet.Restart();
                await Task.Delay(20).ConfigureAwait(false);
            }
        }

        /// <summary>The pages on screen, root to leaf: the top modal's (else MainPage's) chain, then the popups.</summary>
        public static List<Page> ShownPages()
        {
            var pages = new List<Page>();
            AddChain(pages, RootPage());
            pages.AddRange(PopupNavigation.Instance.PopupStack);
            return pages;
        }

        /// <summary>The top modal page, else MainPage.</summary>
        public static Page RootPage()
        {
            var modals = Application.Current?.MainPage?.Navigation.ModalStack;
            return modals?.Count > 0 ? modals[modals.Count - 1] : Application.Current?.MainPage;
        }

        public static void Report(Exception e)
        {
            while (e is AggregateException || e is TargetInvocationException)
                e = e.InnerException;
            Show($"EXCEPTION {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine(e);
        }

        #endregion

        #region UI loop and page life cycle

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(UiContext);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Report(e); }
                try { Sync(); }
                catch (Exception e) { Report(e); }
            }
        }

        // What a renderer does: pages that come on screen get platform-enabled and appear, the others disappear.
        private static void Sync()
        {
            var app = Application.Current;
            if (app != null && !(app.NavigationProxy.Inner is ModalNavigation))
                app.NavigationProxy.Inner = new ModalNavigation(app);
            for (int round = 0; round < 5; round++)
            {
                var now = ShownPages();
                if (now.SequenceEqual(_shown))
                    return;
                var old = _shown;
                _shown = now;
                foreach (var page in Enumerable.Reverse(old).Where(p => !now.Contains(p)))
                    ((IPageController)page).SendDisappearing();
                foreach (var page in now)
                    ((IVisualElementController)page).IsPlatformEnabled = true;
                foreach (var page in now)
                    ((IPageController)page).SendAppearing();
            }
        }

        private static void AddChain(List<Page> pages, Page page)
        {
            if (page == null)
                return;
            pages.Add(page);
            if (page is FlyoutPage flyout)
            {
                AddChain(pages, flyout.Flyout);
                AddChain(pages, flyout.Detail);
            }
            else if (page is IPageContainer<Page> container)
                AddChain(pages, container.CurrentPage);
        }

        // The platform's modal stack; as on Android, a new MainPage drops all modals.
        private class ModalNavigation : INavigation
        {
            private readonly List<Page> _modals = new List<Page>();

            public ModalNavigation(Application app) => app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    _modals.Clear();
            };

            public IReadOnlyList<Page> ModalStack => _modals;

            /// <summary>
            /// Always empty: this global navigation has only a modal stack.
            /// </summary>
            public IReadOnlyList<Page> NavigationStack => new List<Page>();

            public Task PushModalAsync(Page page) => PushModalAsync(page, true);

            public Task PushModalAsync(Page page, bool animated)
            {
                _modals.Add(page);
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync() => PopModalAsync(true);

            public Task<Page> PopModalAsync(bool animated)
            {
                var page = _modals[_modals.Count - 1];
                _modals.RemoveAt(_modals.Count - 1);
                return Task.FromResult(page);
            }

            public Task PushAsync(Page page) => throw NoNavigationPage();
            public Task PushAsync(Page page, bool animated) => throw NoNavigationPage();
            public Task<Page> PopAsync() => throw NoNavigationPage();
            public Task<Page> PopAsync(bool animated) => throw NoNavigationPage();
            public Task PopToRootAsync() => throw NoNavigationPage();
            public Task PopToRootAsync(bool animated) => throw NoNavigationPage();
            public void InsertPageBefore(Page page, Page before) => throw NoNavigationPage();
            public void RemovePage(Page page) => throw NoNavigationPage();

            private static Exception NoNavigationPage() => new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        private class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => HostPlatform.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => InvokeOnUi(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }

        #endregion

        #region Dialogs

        private static void Show(string line)
        {
            Log.Enqueue(line);
            Print(line);
        }

        private static async Task<string> AskAsync(string text)
        {
            Interlocked.Increment(ref _asking);
            try
            {
                Show(text);
                return await Ask(text);
            }
            finally
            {
                Interlocked.Decrement(ref _asking);
            }
        }

        private static bool IsYes(string answer, string accept)
        {
            return answer == null || new[] { "yes", "y", accept }.Contains(answer.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        private static string NullIfEmpty(string text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();

        private static async void OnAlert(Page page, AlertArguments a)
        {
            if (a.Accept == null)
            {
                // An alert with only a cancel button resolves false at once without consuming an
                // answer, where a phone waits for the tap.
                Show($"ALERT {a.Title}: {a.Message} [{a.Cancel}]");
                a.SetResult(false);
                return;
            }
            a.SetResult(IsYes(await AskAsync($"ALERT {a.Title}: {a.Message} [{a.Accept}/{a.Cancel}]"), a.Accept));
        }

        private static async void OnActionSheet(Page page, ActionSheetArguments a)
        {
            var options = (a.Buttons ?? Enumerable.Empty<string>()).Where(b => b != null).ToList();
            if (a.Destruction != null)
                options.Add(a.Destruction);
            if (a.Cancel != null)
                options.Add(a.Cancel);
            var answer = await AskAsync("ACTIONSHEET " + a.Title + string.Concat(options.Select((o, i) => $"\n    {i + 1} {o}")));
            // With no answer the first option is chosen; a number out of range or any other text
            // gives the cancel button's text.
            if (answer == null)
                a.SetResult(options.FirstOrDefault());
            else
                a.SetResult(int.TryParse(answer.Trim(), out var n) && n >= 1 && n <= options.Count ? options[n - 1] : a.Cancel);
        }

        #endregion

        #region Devices

        private class HostFingerprint : IFingerprint
        {
            /// <summary>
            /// Always true, whatever the device has.
            /// </summary>
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(true);

            public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config)
            {
                // A null answer counts as yes, so with no prepared answer authentication succeeds.
                // Any answer other than yes or y gives Canceled, never Failed.
                var yes = IsYes(await AskAsync($"FINGERPRINT {config.Title}: {config.Reason} [yes/no]"), null);
                return new FingerprintAuthenticationResult { Status = yes ? FingerprintAuthenticationResultStatus.Succeeded : FingerprintAuthenticationResultStatus.Canceled };
            }
        }

        private class HostMedia : IMedia
        {
            /// <summary>
            /// Camera and photo taking always report as available.
            /// </summary>
            public bool IsCameraAvailable => true;

            public bool IsTakePhotoSupported => true;

            public Task<bool> Initialize() => Task.FromResult(true);

            public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                // The photo is the file at the typed path; an empty answer, or none, returns null,
                // as a cancelled capture does.
                var path = NullIfEmpty(await AskAsync("CAMERA take a photo: image file path (empty = cancel)"));
                return path == null ? null : new MediaFile(path);
            }
        }

        #endregion

        #region Platform services

        private class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !IsUiThread;

            /// <summary>
            /// Always reports Android, whatever system the host runs on.
            /// </summary>
            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Fixed at Light, where a phone reports its system theme setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Post(action);

            public Ticker CreateTicker() => new HostTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Caption => 12, NamedSize.Medium => 16,
                NamedSize.Large => 20, NamedSize.Title => 24, NamedSize.Header => 96, _ => 14
            };

            /// <summary>
            /// Every name gives Color.Default, where Android maps known names to its own colors.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// Ignores the uri and the token and returns an empty stream, where the platform
            /// downloads the content.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(new MemoryStream());

            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

            /// <summary>The app's private storage (image cache), a folder under the temp directory.</summary>
            private class AppStore : IIsolatedStorageFile
            {
                private static readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "poutry-host-store")).FullName;

                private static string Full(string path) => Path.Combine(Root, path);

                public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

                public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

                public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

                public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

                public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

                public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }

            /// <summary>
            /// Only logs an OPENURI line; nothing is opened.
            /// </summary>
            public void OpenUriAction(Uri uri) => Show("OPENURI " + uri);

            /// <summary>
            /// Empty, so the app keeps running, unlike Android, where it finishes the activity.
            /// </summary>
            public void QuitApplication()
            {
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Post(() =>
                {
                    if (callback())
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                        lock (_timers) _timers.Remove(timer);
                }));
                lock (_timers) _timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Every native view measures 40 high and as wide as the width constraint, or 100
                // when that is unbounded, instead of its real content size.
                return new SizeRequest(new Size(double.IsInfinity(widthConstraint) ? 100 : widthConstraint, 40));
            }
        }

        private class HostTicker : Ticker
        {
            private Timer _timer;

            /// <summary>
            /// Ticks every 16 ms from a pool timer, each tick posted to the UI loop, rather than
            /// from display frames as on Android.
            /// </summary>
            protected override void EnableTimer() => _timer = new Timer(_ => Post(() => SendSignals(-1)), null, 16, 16);

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        private class PhoneInfo : DeviceInfo
        {
            /// <summary>
            /// Fixed screen of 1080 by 1920 pixels at a scale of 2.75, so the scaled size is about
            /// 392.7 by 698.2.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);

            public override double ScalingFactor => 2.75;
        }

        private class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var resources = new ResourceDictionary();
                // Each system text style is an empty Label style with no setters, where Android
                // fills them from its theme.
                foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                    Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                    resources[key] = new Style(typeof(Label));
                return resources;
            }
        }

        #endregion
    }
}
