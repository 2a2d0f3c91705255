/*
 * Loads the server's About page from the app's base API URL into a web view, and shows a busy
 * indicator from the start of each navigation until it finishes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();

            // The path is appended directly to the base URL, so that URL must end with a slash.
            WViewer.Source = App._BaseApiUrl + "Page/m/About";
        }
        private void WViewer_Navigating(object sender, WebNavigatingEventArgs e)
        {
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;
        }

        private void WViewer_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ActIndicator.IsRunning = false;
            ActIndicator.IsVisible = false;
        }
    }
}
