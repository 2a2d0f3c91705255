/*
 * Checks the two about pages reached from the Shell menu. The institute page shows a running
 * indicator while its web view loads the API's About page, and hides it once that page has loaded.
 * The app page shows the version label.
 */
using TorraTor.Pages;
using Xamarin.Forms;
using Xunit;

namespace TorraTor.Tests
{
    public class AboutTests : AppTest
    {
        /// <summary>
        /// True only when the indicator is both running and visible, and read in a single
        /// main-thread call.
        /// </summary>
        static bool Loading() => Ui(() => Find<ActivityIndicator>("ActIndicator") is var indicator && indicator.IsRunning && indicator.IsVisible);

        [Fact]
        public void TheInstitutePageShowsItsIndicatorWhileItLoads()
        {
            SignIn();

            // The API answers once the change is done, so the page is seen while it loads.
            Api.Change(_ =>
            {
                OpenMenu("درباره نصیر");
                WaitForPage<AboutPage>();
                WaitFor(Loading, "the loading indicator");
            });

            WaitFor(() => !Loading() && !IsVisible("ActIndicator"), "the loaded page");
            Assert.Equal(Api.Url + "Page/m/About", Ui(() => ((UrlWebViewSource)Find<WebView>("WViewer").Source).Url));
            Assert.Contains("GET Page/m/About", Api.Requests);
        }

        [Fact]
        public void TheAboutAppPageShowsTheVersion()
        {
            SignIn();
            OpenMenu("درباره نرم افزار");
            WaitForPage<AboutAppPage>();

            Assert.Equal("1.4.0", Text("lblAppVersion"));
        }
    }
}
