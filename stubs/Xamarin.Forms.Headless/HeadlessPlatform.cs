// Stand-in for the Xamarin.Forms renderer and the phone's screen (the Android head can't be built or
// run here). It runs a main thread, answers alerts (prints them and presses accept unless a test chose
// cancel) and gives pages their life as a renderer would: Appearing for the page on screen after each
// change of MainPage, push, pop, modal push or pop and Shell navigation (creating the current
// ShellContent's page), and a real load of each WebView's address on a page that appears.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Headless
{
    public static class HeadlessPlatform
    {
        static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly object _alertSubscriber = new object();
        static readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        static readonly List<Exception> _errors = new List<Exception>();
        static readonly HashSet<Page> _watched = new HashSet<Page>();
        static Thread _mainThread;
        static Application _app;
        static ModalScreen _screen;
        static bool _refreshPosted;

        /// <summary>
        /// The page on screen.
        /// </summary>
        public static Page CurrentPage { get; private set; }

        /// <summary>
        /// Whether alerts are answered with their accept button; false presses cancel.
        /// </summary>
        public static bool AcceptAlerts { get; set; } = true;

        public static IReadOnlyList<AlertArguments> Alerts
        {
            get { lock (_alerts) return _alerts.ToList(); }
        }

        /// <summary>
        /// Exceptions that reached the main loop unhandled, such as from async void handlers.
        /// </summary>
        public static IReadOnlyList<Exception> Errors
        {
            get { lock (_errors) return _errors.ToList(); }
        }

        internal static bool IsMainThread => Thread.CurrentThread == _mainThread;

        /// <summary>
        /// Starts the main thread and puts the platform's services in place; a second call does nothing.
        /// </summary>
        public static void Init()
        {
            if (_mainThread != null)
                return;
            _mainThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _mainThread.Start();
            Invoke(() =>
            {
                Device.PlatformServices = new PlatformServices();
                Device.Info = new HeadlessDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                MessagingCenter.Subscribe<Page, AlertArguments>(_alertSubscriber, Page.AlertSignalName, OnAlert);
            });
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e);
                    lock (_errors) _errors.Add(e);
                }
            }
        }

        internal static void Post(Action action) => _queue.Add(action);

        /// <summary>
        /// Runs the function on the main thread and waits for its result.
        /// </summary>
        public static T Invoke<T>(Func<T> function)
        {
            if (IsMainThread)
                return function();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new InvalidOperationException("The main thread's action failed.", error);
            return result;
        }

        public static void Invoke(Action action) => Invoke(() => { action(); return true; });

        /// <summary>
        /// Shows the app, as LoadApplication does on the phone: a new start, with no timers, alerts or
        /// errors left from an earlier one.
        /// </summary>
        public static void Show(Application app)
        {
            Invoke(() =>
            {
                PlatformServices.StopTimers();
                lock (_alerts) _alerts.Clear();
                lock (_errors) _errors.Clear();
                CurrentPage = null;
                _app = app;
                app.NavigationProxy.Inner = _screen = new ModalScreen();
                app.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName != nameof(Application.MainPage) || sender != _app)
                        return;
                    _screen.Clear();
                    Refresh(sender);
                };
                app.ModalPushed += (sender, e) => Refresh(sender);
                app.ModalPopped += (sender, e) => Refresh(sender);
                app.SendStart();
                Refresh(app);
            });
        }

        static void OnAlert(Page page, AlertArguments alert)
        {
            var accept = alert.Accept != null && AcceptAlerts;
            Console.WriteLine($"alert: {alert.Title}: {alert.Message} [{(accept ? alert.Accept : alert.Cancel)}]");
            lock (_alerts) _alerts.Add(alert);
            alert.SetResult(accept);
        }

        /// <summary>
        /// Works out, once the current change is done, which page is on screen, and sends Disappearing to
        /// the one before and Appearing to it.
        /// </summary>
        static void Refresh(object sender)
        {
            if (sender != _app || _refreshPosted)
                return;
            _refreshPosted = true;
            Post(() =>
            {
                _refreshPosted = false;
                var shown = OnScreen();
                if (shown == CurrentPage)
                    return;
                var before = CurrentPage;
                CurrentPage = shown;
                Console.WriteLine($"page: {shown.GetType().Name} \"{shown.Title}\"");
                before?.SendDisappearing();
                for (Element e = shown; e != null; e = e.Parent)
                    if (e is VisualElement visual)
                        visual.IsPlatformEnabled = true;
                shown.SendAppearing();
                foreach (var webView in Descendants(shown).OfType<WebView>())
                    Load(webView);
            });
        }

        static Page OnScreen()
        {
            var modals = _screen.ModalStack;
            return Top(modals.Count > 0 ? modals[modals.Count - 1] : _app.MainPage);
        }

        static Page Top(Page page)
        {
            switch (page)
            {
                case Shell shell:
                    if (_watched.Add(shell))
                    {
                        shell.PropertyChanged += (sender, e) =>
                        {
                            if (e.PropertyName == nameof(Shell.CurrentState))
                                Refresh(_app);
                        };
                        // As the renderer's page transition, a push or pop ends on a later turn of the
                        // main loop; the page being popped stays in the Shell until then.
                        foreach (var shellSection in shell.Items.SelectMany(item => item.Items))
                            ((IShellSectionController)shellSection).NavigationRequested += (sender, e) => e.Task = NextTurn();
                    }
                    var section = shell.CurrentItem?.CurrentItem;
                    if (section == null)
                        return shell;
                    var presented = ((IShellSectionController)section).PresentedPage;
                    return presented != null ? Top(presented) : ((IShellContentController)section.CurrentItem).GetOrCreateContent();
                case NavigationPage navigation:
                    if (_watched.Add(navigation))
                    {
                        navigation.Pushed += (sender, e) => Refresh(_app);
                        navigation.Popped += (sender, e) => Refresh(_app);
                        navigation.PoppedToRoot += (sender, e) => Refresh(_app);
                    }
                    return Top(navigation.CurrentPage);
                default:
                    return page;
            }
        }

        static Task<bool> NextTurn()
        {
            var done = new TaskCompletionSource<bool>();
            Post(() => done.SetResult(true));
            return done.Task;
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// Loads the WebView's address as the phone's browser view would: Navigating, a real GET, then
        /// Navigated with Success or Failure.
        /// </summary>
        static async void Load(WebView webView)
        {
            if (!(webView.Source is UrlWebViewSource source))
                return;
            var controller = (IWebViewController)webView;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url);
            controller.SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            var result = WebNavigationResult.Failure;
            try
            {
                using (var response = await _http.GetAsync(source.Url))
                    if (response.IsSuccessStatusCode)
                        result = WebNavigationResult.Success;
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is UriFormatException)
            {
            }
            Console.WriteLine($"web: {source.Url} {result}");
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, result));
        }

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) => HeadlessPlatform.Post(() => callback(state));

            public override void Send(SendOrPostCallback callback, object state) => Invoke(() => callback(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
