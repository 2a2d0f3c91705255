/*
 * Shows the given URL in a web view under the given title. The navigation handlers show the
 * activity indicator while a page loads and hide it when loading ends.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewerPage : ContentPage
    {
        public WebViewerPage(String pageUrl, String pageTitle)
        {
            InitializeComponent();
            // The string converts implicitly to a URL web source. WViewer exists only after
            // InitializeComponent.
            WViewer.Source = pageUrl;
            Title = pageTitle;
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
