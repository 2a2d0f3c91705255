/*
 * Runs the app's startup sign-in flow as a page that swaps between four panels (login form,
 * loading, no-connection, update-required) by toggling their visibility. Each time the page
 * appears, and on retry, it checks network access, then asks the API whether this app version is
 * accepted, then tries an automatic login with credentials saved in SecureStorage. A successful
 * login stores the user in App._CurrentUser and replaces the main page with a new AppShell. The
 * order matters: the version check runs only with internet access, and auto-login runs only after
 * the version is accepted.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Diagnostics;
using TorraTor.Services;
using TorraTor.Models;
using System.Threading.Tasks;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            // The label shows a fixed text prefix followed by the installed app version string.
            lblVersion.Text = "نرم افزار دانشجویان سپیدار نسخه: " + AppInfo.VersionString;
        }

        /// <summary>
        /// async void is needed to await inside this override; the page does not wait for the chain
        /// to finish.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (checkConnectivity())
                if (await validateAppVersion())
                    await validateUser();
        }

        /// <summary>
        /// Returns true with no UI change when internet access is reported; any other state shows
        /// only the connectivity panel.
        /// </summary>
        private bool checkConnectivity()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                return true;

            LoginLayout.IsVisible = false;
            LoadingLayout.IsVisible = false;
            UpdateAppLayout.IsVisible = false;
            ConnectivityLayout.IsVisible = true;
           
            return false;
        }

        /// <summary>
        /// A UserId of 0 means this version is accepted (returns true, so validateUser runs); any
        /// other id reuses FullName as the update message and PicUrl as the update link for
        /// BtnUpdateApp_Clicked.
        /// </summary>
        private async Task<bool> validateAppVersion()
        {
            UserDataViewModel UserData = await ApiServices.ValidateAppVersionAsync(1, AppInfo.VersionString);
            if (UserData.UserId == 0)
                return true;

            LoginLayout.IsVisible = false;
            LoadingLayout.IsVisible = false;
            ConnectivityLayout.IsVisible = false;
            UpdateAppLayout.IsVisible = true;
            lblUpdateApp.Text = UserData.FullName;
            btnUpdateApp.CommandParameter = UserData.PicUrl;

            return false;
        }

        /// <summary>
        /// Auto-login needs both saved keys; if either is missing, or SecureStorage or the login
        /// throws, the login form is shown instead.
        /// </summary>
        private async Task validateUser()
        {
            try
            {
                String userName = await SecureStorage.GetAsync("userName");
                String password = await SecureStorage.GetAsync("pass");
                if (userName != null && password != null)
                    await LoginWithUserPass(userName, password);
                else
                {
                    LoginLayout.IsVisible = true;
                    LoadingLayout.IsVisible = false;
                    ConnectivityLayout.IsVisible = false;
                    UpdateAppLayout.IsVisible = false;
                }
            }
            catch
            {
                LoginLayout.IsVisible = true;
                LoadingLayout.IsVisible = false;
                ConnectivityLayout.IsVisible = false;
                UpdateAppLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Any non-null result counts as success; on a null result the form reappears without an
        /// alert, unlike BtnLogin_Clicked.
        /// </summary>
        private async Task LoginWithUserPass(string userName, string pass)
        {
            LoginLayout.IsVisible = false;
            LoadingLayout.IsVisible = true;
            ConnectivityLayout.IsVisible = false;
            UpdateAppLayout.IsVisible = false;

            UserDataViewModel result = await ApiServices.LoginByVerAsync(userName, pass, AppInfo.VersionString);

            if (result != null)
            {
                App._CurrentUser = result;
                AppShell appShell = new AppShell();
                Application.Current.MainPage = appShell;
                await appShell.gotoHomePage();
            }
            else
            {
                LoginLayout.IsVisible = true;
                LoadingLayout.IsVisible = false;
            }
        }

        private async void BtnLogin_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtStudentCode.Text) || string.IsNullOrWhiteSpace(txtPassword.Text))
            {
                await DisplayAlert("خطای ورود", "لطفاً کد دانشجویی و کلمه عبور را وارد کنید", "تایید");
                return;
            }

            LoginLayout.IsVisible = false;
            LoadingLayout.IsVisible = true;
            // The student code is lowercased both here and when saved, so a later auto-login sends
            // the same value.
            UserDataViewModel result = await ApiServices.LoginByVerAsync(txtStudentCode.Text.ToLower(), txtPassword.Text, AppInfo.VersionString);
            if (result != null)
            {
                App._CurrentUser = result;
                // With remember-me off, saved credentials are removed, so the next launch goes to
                // the login form.
                if (swRememberMe.IsToggled)
                {
                    try
                    {
                        await SecureStorage.SetAsync("userName", txtStudentCode.Text.ToLower());
                        await SecureStorage.SetAsync("pass", txtPassword.Text);
                    }
                    catch
                    {
                        // A failed save does not block login; navigation to the shell still
                        // follows.
                        await DisplayAlert("خطا", "متاسفانه امکان ذخیره اطلاعات ورود در سیستم شما وجود ندارد", "تایید");
                    }
                }
                else
                {
                    SecureStorage.Remove("userName");
                    SecureStorage.Remove("pass");
                }

                AppShell appShell = new AppShell();
                Application.Current.MainPage = appShell;
                await appShell.gotoHomePage();
            }
            else
            {
                LoginLayout.IsVisible = true;
                LoadingLayout.IsVisible = false;
                await DisplayAlert("خطای ورود", "کد دانشجویی یا کلمه عبور صحیح نیست", "تایید");
            }
        }

        private async void BtnRetry_Clicked(object sender, EventArgs e)
        {
            if (checkConnectivity())
                if (await validateAppVersion())
                    await validateUser();
        }

        private async void BtnUpdateApp_Clicked(object sender, EventArgs e)
        {
            // The update link set in validateAppVersion is read from the button's
            // CommandParameter; the process is ended only if the link could be opened.
            if (await Launcher.TryOpenAsync(((Button)sender).CommandParameter.ToString())) 
                Process.GetCurrentProcess().Kill();
            else
                await DisplayAlert("خطا", "ورود به صفحه بروز رسانی با خطا مواجه شد", "تایید");

        }

        /// <summary>
        /// Returning true marks the back press as handled after ending the process.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Process.GetCurrentProcess().Kill();
            return true;
        }

    }
}
