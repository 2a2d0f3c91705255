using System.Linq;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xunit;

namespace TorraTor.Tests
{
    public class SignInTests : AppTest
    {
        [Fact]
        public void TheSignInFormShowsAfterTheVersionCheck()
        {
            Start();

            WaitForPage<LoginPage>();
            WaitFor(() => Api.Requests.Any(r => r.StartsWith("GET api/Public/ValidateAppVersion?UserType=1&AppVer=1.4.0")), "the version check");
            WaitFor(() => IsVisible("LoginLayout") && !IsVisible("LoadingLayout"), "the sign-in form");
            Assert.False(IsVisible("ConnectivityLayout"));
            Assert.False(IsVisible("UpdateAppLayout"));
            Assert.EndsWith("1.4.0", Text("lblVersion"));
        }

        [Fact]
        public void WithoutInternetOnlyTheRetryPanelShowsUntilRetryFindsIt()
        {
            Connectivity.NetworkAccess = NetworkAccess.None;
            Start();

            WaitForPage<LoginPage>();
            WaitFor(() => IsVisible("ConnectivityLayout"), "the no-internet panel");
            Assert.False(IsVisible("LoginLayout"));
            Click("btnRetry");
            Assert.True(IsVisible("ConnectivityLayout"));

            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Click("btnRetry");
            WaitFor(() => IsVisible("LoginLayout"), "the sign-in form");
        }
    }
}
