/*
 * Shows the running app's version, read from the platform each time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class AboutAppPage : ContentPage
    {
        public AboutAppPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Set on every appearance rather than once in the constructor.
            lblAppVersion.Text = Xamarin.Essentials.AppInfo.VersionString;
        }
    }
}
