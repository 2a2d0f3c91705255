/*
 * Shows news items from API category 3 in a list view. The list is fetched when the page first
 * appears and again on pull-to-refresh, and both paths share the same loader and field. Tapping an
 * item opens a web viewer page at a URL built from the base API URL and the item's id.
 */
using TorraTor.Models;
using TorraTor.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsEvvomexPage : ContentPage
    {
        /// <summary>
        /// Stays null until the first load finishes, so returning from a pushed page skips
        /// refetching.
        /// </summary>
        private List<SimpleEvvomexNew> newsList;
        public NewsEvvomexPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (newsList == null)
            {
                await ShowNews();
            }
        }
        private async Task ShowNews()
        {
            newsList = await ApiServices.GetCategoryNews(3);
            lstNews.ItemsSource = newsList;
        }

        async void LstNews_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as SimpleEvvomexNew;
            var id = item.NewsId;
            // For example, id 42 gives the base URL followed by "News/m/42".
            var webUrl = App._BaseApiUrl + "News/m/" + id.ToString();
            await Navigation.PushAsync(new WebViewerPage(webUrl, "اخبار مدرسه"));
        }

        private async void RefreshV_Refreshing(object sender, EventArgs e)
        {
            await ShowNews();
            // Stops the refresh spinner only after the reload completes.
            RefreshV.IsRefreshing = false;
        }
    }
}
