/*
 * Sends a student to class, exam or IELTS mock registration. The web routes build an Account/Auth
 * link on App._BaseApiUrl that carries the target page, a new random Guid, the current user's type
 * number, username and the password passed through PublicTools.HsFunction, then open it with
 * OpenBrowser. Class registration instead pushes RegisterPage whenever App._studentClasses is
 * non-null. Every handler reads App._CurrentUser, so it must be set before any button is pressed.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterTypesPage : ContentPage
    {
        public RegisterTypesPage()
        {
            InitializeComponent();
        }

        private async void BtnRegisterToClass_Clicked(object sender, EventArgs e)
        {
            // A null class list picks the web page; any list, even an empty one, picks the in-app
            // page.
            if (App._studentClasses == null)
            {
                string w3Url = $"{App._BaseApiUrl}Students/RegisterToClass.aspx";

                // The fresh Guid makes each click's link differ, and the ru address is inserted
                // without escaping.
                await OpenBrowser(new Uri(App._BaseApiUrl + $"Account/Auth?ru={w3Url}&rnd={Guid.NewGuid().ToString()}&t={App._CurrentUser.UserTypeNum}&u={App._CurrentUser.Username}&p={PublicTools.HsFunction(App._CurrentUser.Password)}")).ConfigureAwait(false);
            }
            else
            {
                await Navigation.PushAsync(new RegisterPage());
            }

        }

        public async Task<bool> OpenBrowser(Uri uri)
        {
            // Returns the bool from Browser.OpenAsync, which the handlers discard.
            return await Browser.OpenAsync(uri, new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Hide,
                PreferredToolbarColor = Color.AliceBlue,
                PreferredControlColor = Color.Violet
            });
        }

        private async void BtnRegisterToExam_Clicked(object sender, EventArgs e)
        {
            string w3Url = $"{App._BaseApiUrl}Students/RegisterToExam.aspx";

            // Same link as class registration; only the target page differs.
            await OpenBrowser(new Uri(App._BaseApiUrl + $"Account/Auth?ru={w3Url}&rnd={Guid.NewGuid().ToString()}&t={App._CurrentUser.UserTypeNum}&u={App._CurrentUser.Username}&p={PublicTools.HsFunction(App._CurrentUser.Password)}")).ConfigureAwait(false);
        }

        private async void BtnRegisterToIELTSMock_Clicked(object sender, EventArgs e)
        {
            string w3Url = $"{App._BaseApiUrl}Students/RegisterToIELTSMock.aspx";

            await OpenBrowser(new Uri(App._BaseApiUrl + $"Account/Auth?ru={w3Url}&rnd={Guid.NewGuid().ToString()}&t={App._CurrentUser.UserTypeNum}&u={App._CurrentUser.Username}&p={PublicTools.HsFunction(App._CurrentUser.Password)}")).ConfigureAwait(false);
        }
    }
}
