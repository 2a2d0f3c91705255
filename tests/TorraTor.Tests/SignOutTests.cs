/*
 * UI tests for signing out and for the back button on the shell root. Signing out clears the
 * stored credentials, the latest message id and the app's user and class fields, then returns to
 * the sign-in page. When nothing is stored, the sign-out button is disabled and a label says why.
 */
using System.Linq;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace TorraTor.Tests
{
    public class SignOutTests : AppTest
    {
        [Fact]
        public void SigningOutForgetsTheStudentAndShowsTheSignInPage()
        {
            SignIn(remember: true);
            // Home must have asked for the message count once before the menu is used; request
            // counts grow over the whole test, so later waits expect two.
            WaitFor(() => Api.Requests.Count(r => r.StartsWith("GET api/AppMessages/GetUserAppMessagesCount")) == 1, "home's counts");

            OpenMenu("خروج");
            WaitForPage<LogOffPage>();
            WaitFor(() => Find<Button>("btnLogOff").IsEnabled, "the sign-out button");
            Click("btnLogOff");

            WaitForPage<LoginPage>();
            Assert.Null(SecureStorage.GetAsync("userName").Result);
            Assert.Null(SecureStorage.GetAsync("pass").Result);
            Assert.Null(SecureStorage.GetAsync("latestMessageId").Result);
            Assert.Null(App._CurrentUser);
            Assert.Null(App._studentClasses);

            // Signing in again, as a student without classes, and out a second time.
            WaitFor(() => Api.Requests.Count(r => r.StartsWith("GET api/Public/ValidateAppVersion")) == 2, "the version check");
            Type("txtStudentCode", "st1003");
            Type("txtPassword", "pass1003");
            Ui(() => Shown.FindByName<Switch>("swRememberMe").IsToggled = true);
            Click("btnLogin");
            WaitFor(() => Shown is HomePage && Shown.Title == "نیما رستمی", "the other student's home");
            WaitFor(() => Api.Requests.Count(r => r.StartsWith("GET api/AppMessages/GetUserAppMessagesCount")) == 2, "the other student's counts");
            OpenMenu("خروج");
            WaitForPage<LogOffPage>();
            WaitFor(() => Find<Button>("btnLogOff").IsEnabled, "the sign-out button");
            Click("btnLogOff");
            WaitForPage<LoginPage>();
            // Across both sign-ins and sign-outs, the headless platform recorded no errors.
            Assert.Empty(HeadlessPlatform.Errors);
        }

        [Fact]
        public void WithNothingStoredTheSignOutButtonIsDisabledAndSaysSo()
        {
            // Signing in without remember me stores nothing, so the sign-out page disables its
            // button.
            SignIn("st1003", "pass1003");

            OpenMenu("خروج");
            WaitForPage<LogOffPage>();
            WaitFor(() => !Find<Button>("btnLogOff").IsEnabled, "the disabled sign-out button");
            Assert.Equal("شماره دانشجویی و کلمه عبور شما در سیستم ذخیره نشده", Text("lblLogOffMsg"));
        }

        [Fact]
        public void BackOnTheShellRootAsksBeforeEndingTheApp()
        {
            SignIn();
            // With alerts left unaccepted, the exit question stays open and the app stays on
            // HomePage; a true result means the back press was handled.
            HeadlessPlatform.AcceptAlerts = false;

            Assert.True(Ui(() => Shell.Current.SendBackButtonPressed()));

            WaitFor(() => Alerted("آیا میخواهید از نرم افزار خارج شوید؟"), "the exit question");
            Assert.IsType<HomePage>(Shown);
        }
    }
}
