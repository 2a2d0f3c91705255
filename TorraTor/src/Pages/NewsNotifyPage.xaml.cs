/*
 * Loads category 1 news from ApiServices into the list view when the page first appears and again
 * on pull-to-refresh. Tapping an item opens a web viewer page for that item's URL.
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
    public partial class NewsNotifyPage : ContentPage
    {
        List<SimpleEvvomexNew> newsList;
        public NewsNotifyPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Fetching only while newsList is null keeps the list when returning from the web
            // viewer; a null result brings another fetch next time.
            if (newsList == null)
            {
                await ShowNews();
            }
        }
        async Task ShowNews()
        {
            newsList = await ApiServices.GetCategoryNews(1);
            lstNews.ItemsSource = newsList;
        }

        private async void LstNews_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var news = e.Item as SimpleEvvomexNew;
            var newsId = news.NewsId;
            // For example, NewsId 42 gives the base URL followed by "News/m/42".
            var newsUrl = App._BaseApiUrl + "News/m/" + newsId.ToString();
            await Navigation.PushAsync(new WebViewerPage(newsUrl, "اطلاعیه ها و زمانبندی کلاسها"));
        }

        private async void RefreshV_Refreshing(object sender, EventArgs e)
        {
            await ShowNews();
            // Stops the refresh spinner once the reload has finished.
            RefreshV.IsRefreshing = false;
        }
    }
}
