using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InstituteApi;
using Plugin.FilePicker;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorraTor.Tests
{
    /// <summary>
    /// Each test starts the API stand-in and the app through the host's set-up, and drives the pages
    /// on the main thread as a user does.
    /// </summary>
    public abstract class AppTest : IAsyncLifetime
    {
        protected InstituteServer Api { get; private set; }

        public async Task InitializeAsync()
        {
            Api = await InstituteServer.StartAsync();
            SecureStorage.RemoveAll();
            Requests.Clear();
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            HeadlessPlatform.AcceptAlerts = true;
            CrossFilePicker.Current.ChosenPath = null;
            // A new process on the phone; here the app's statics outlive the test before.
            App._CurrentUser = null;
            App._studentClasses = null;
        }

        public Task DisposeAsync() => Api.StopAsync();

        protected void Start() => TorraTorHost.Program.Start(Api.Url);

        protected static Page Shown => HeadlessPlatform.CurrentPage;

        protected static T Ui<T>(Func<T> function) => HeadlessPlatform.Invoke(function);

        protected static void Ui(Action action) => HeadlessPlatform.Invoke(action);

        protected static void WaitFor(Func<bool> condition, string what)
        {
            var clock = Stopwatch.StartNew();
            while (!Ui(condition))
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(10))
                    throw new TimeoutException("Waited in vain for " + what);
                Thread.Sleep(20);
            }
        }

        protected static TPage WaitForPage<TPage>() where TPage : Page
        {
            WaitFor(() => Shown is TPage, typeof(TPage).Name);
            return (TPage)Shown;
        }

        protected static T Find<T>(string name) where T : Element => Ui(() => Shown.FindByName<T>(name));

        protected static bool IsVisible(string name) => Ui(() => Shown.FindByName<VisualElement>(name).IsVisible);

        protected static string Text(string name) => Ui(() => Shown.FindByName<Label>(name).Text);

        protected static void Click(string name) => Ui(() => ((IButtonController)Shown.FindByName<Element>(name)).SendClicked());

        /// <summary>
        /// Clicks a button in a row of a ListView, as the renderer builds the row from its template.
        /// </summary>
        protected static void ClickInRow(string list, int row, string button) => Ui(() =>
            ((IButtonController)Shown.FindByName<ListView>(list).TemplatedItems[row].FindByName<Element>(button)).SendClicked());

        /// <summary>
        /// Clicks a button in an item of a CollectionView, as the renderer builds the item from its template.
        /// </summary>
        protected static void ClickInItem(string collection, int index, string button) => Ui(() =>
        {
            var view = Shown.FindByName<CollectionView>(collection);
            var item = (View)view.ItemTemplate.CreateContent();
            item.BindingContext = view.ItemsSource.Cast<object>().ElementAt(index);
            ((IButtonController)item.FindByName<Element>(button)).SendClicked();
        });

        protected static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => Descendants(child).Prepend(child));

        protected static void Back() => Ui(() => Shell.Current.SendBackButtonPressed());

        protected static void PullToRefresh(string refreshView) => Ui(() => Shown.FindByName<RefreshView>(refreshView).IsRefreshing = true);

        protected static void Type(string name, string text) => Ui(() => Shown.FindByName<InputView>(name).Text = text);

        protected static bool Alerted(string message) => HeadlessPlatform.Alerts.Any(a => a.Message == message);

        /// <summary>
        /// Signs in through the sign-in form and waits for home.
        /// </summary>
        protected void SignIn(string code = "st1001", string password = "pass1001", bool remember = false)
        {
            Start();
            WaitForPage<LoginPage>();
            WaitFor(() => Api.Requests.Any(r => r.StartsWith("GET api/Public/ValidateAppVersion")), "the version check");
            Type("txtStudentCode", code);
            Type("txtPassword", password);
            Ui(() => Shown.FindByName<Xamarin.Forms.Switch>("swRememberMe").IsToggled = remember);
            Click("btnLogin");
            WaitForPage<HomePage>();
        }

        /// <summary>
        /// Opens the options of the class in this row of home's list, once the list is loaded.
        /// </summary>
        protected static ClassOptionsPage OpenClassOptions(int row)
        {
            WaitFor(() => Find<ListView>("lstClasses").ItemsSource != null, "home's classes");
            ClickInRow("lstClasses", row, "btnOptions");
            return WaitForPage<ClassOptionsPage>();
        }

        /// <summary>
        /// Taps the flyout item with this title.
        /// </summary>
        protected static void OpenMenu(string title) => Ui(() =>
        {
            var content = Shell.Current.Items.SelectMany(item => item.Items).SelectMany(section => section.Items).Single(c => c.Title == title);
            ((IShellController)Shell.Current).OnFlyoutItemSelected(content);
        });
    }
}
