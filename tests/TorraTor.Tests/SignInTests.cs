/*
 * UI tests for start-up and sign-in: the version check against the server, the no-internet retry
 * panel, the forced-update panel and the validation alerts. They also check how the remembered
 * user code and password are stored in or removed from SecureStorage. Tests that call Start again
 * check that a valid stored pair goes straight to the home page.
 */
using System.Linq;
using TorraTor.Controls;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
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
            // The version check is sent with user type 1 and the app's version 1.4.0, and the
            // sign-in form shows only after it has finished loading.
            WaitFor(() => Api.Requests.Any(r => r.StartsWith("GET api/Public/ValidateAppVersion?UserType=1&AppVer=1.4.0")), "the version check");
            WaitFor(() => IsVisible("LoginLayout") && !IsVisible("LoadingLayout"), "the sign-in form");
            Assert.False(IsVisible("ConnectivityLayout"));
            Assert.False(IsVisible("UpdateAppLayout"));
            Assert.EndsWith("1.4.0", Text("lblVersion"));
        }

        [Fact]
        public void WithoutInternetOnlyTheRetryPanelShowsUntilRetryFindsIt()
        {
            // With no network before start, the connectivity panel replaces the form, and a retry
            // while still offline leaves the panel shown.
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

        [Fact]
        public void SigningInWithRememberMeKeepsThePairAndTheNextStartSignsInAtOnce()
        {
            // The code is typed in upper case but the stored user name is its lower-case form.
            SignIn("ST1001", "pass1001", remember: true);

            // After sign-in, the page title is the student's name and the shell has a
            // FlyoutHeader.
            Assert.Equal("سارا محمدی", Shown.Title);
            Assert.IsType<FlyoutHeader>(Ui(() => ((IShellController)Shell.Current).FlyoutHeader));
            Assert.Equal("st1001", SecureStorage.GetAsync("userName").Result);
            Assert.Equal("pass1001", SecureStorage.GetAsync("pass").Result);

            // A second start with the stored pair reaches HomePage without using the form.
            Start();
            WaitForPage<HomePage>();
        }

        [Fact]
        public void AnEmptyFieldOrAWrongPairIsRefusedWithAnAlert()
        {
            Start();
            WaitForPage<LoginPage>();
            WaitFor(() => Api.Requests.Any(), "the version check");

            // With only the code typed the empty-field alert shows; a wrong password then gives
            // the wrong-pair alert, and the form stays without the loading layout.
            Type("txtStudentCode", "st1001");
            Click("btnLogin");
            WaitFor(() => Alerted("لطفاً کد دانشجویی و کلمه عبور را وارد کنید"), "the empty-field alert");

            Type("txtPassword", "wrong");
            Click("btnLogin");
            WaitFor(() => Alerted("کد دانشجویی یا کلمه عبور صحیح نیست"), "the wrong-pair alert");
            Assert.True(IsVisible("LoginLayout"));
            Assert.False(IsVisible("LoadingLayout"));
            Assert.IsType<LoginPage>(Shown);
        }

        [Fact]
        public void AStoredPairThatFailsShowsTheFormAndSigningInWithoutRememberMeRemovesIt()
        {
            // A stored pair with a wrong password does not sign in by itself, so SignIn uses the
            // form; with remember off, both stored keys are then removed.
            SecureStorage.SetAsync("userName", "st1001").Wait();
            SecureStorage.SetAsync("pass", "old password").Wait();

            SignIn(remember: false);

            Assert.Null(SecureStorage.GetAsync("userName").Result);
            Assert.Null(SecureStorage.GetAsync("pass").Result);
        }

        [Fact]
        public void AVersionThatTheServerRefusesShowsOnlyTheUpdatePanel()
        {
            // A minimum version of 2.0.0 is above the app's 1.4.0, so the server refuses it; the
            // update link is not a usable address, which triggers the alert below.
            Api.Change(d => { d.MinAppVersion = "2.0.0"; d.UpdateLink = "no link"; });
            Start();

            WaitForPage<LoginPage>();
            WaitFor(() => IsVisible("UpdateAppLayout"), "the update panel");
            Assert.Equal(Api.Data.UpdateMessage, Text("lblUpdateApp"));
            Assert.False(IsVisible("LoginLayout") || IsVisible("ConnectivityLayout") || IsVisible("LoadingLayout"));

            // A link that can't be opened keeps the app and says so.
            Click("btnUpdateApp");
            WaitFor(() => Alerted("ورود به صفحه بروز رسانی با خطا مواجه شد"), "the update alert");
        }
    }
}
