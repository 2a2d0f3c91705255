/*
 * Loads the news of one category from the API the first time the page appears and shows it in a
 * list. Tapping an item opens its page in a web viewer, and pull-to-refresh reloads the list.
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
    public partial class NewsClassesPage : ContentPage
    {
        /// <summary>
        /// Stays null until the first load, so OnAppearing fetches only once and returning from the
        /// web viewer does not fetch again.
        /// </summary>
        List<SimpleEvvomexNew> newsList;
        public NewsClassesPage()
        {
            InitializeComponent();
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (newsList == null)
                await ShowNews();
        }

        async Task ShowNews()
        {
            newsList = await ApiServices.GetCategoryNews(2);
            lstNews.ItemsSource = newsList;
        }

        private void LstNews_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var news = e.Item as SimpleEvvomexNew;
            // For example, NewsId 42 gives the base API URL followed by "News/m/42".
            var url = App._BaseApiUrl + "News/m/" + news.NewsId.ToString();
            Navigation.PushAsync(new WebViewerPage(url, "دوره های جدید") { });
        }

        private async void RefreshV_Refreshing(object sender, EventArgs e)
        {
            await ShowNews();
            // Stops the refresh spinner only after the reload has finished.
            RefreshV.IsRefreshing = false;
        }
    }
}
