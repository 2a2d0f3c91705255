/*
 * Tests the personal messages page and the three news lists. Opening messages stores the newest
 * message id in SecureStorage, and Home then counts only newer messages as unread. The news test
 * runs once per menu entry with its category and page title.
 */
using System;
using System.Linq;
using InstituteApi;
using TorraTor.Models;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TorraTor.Tests
{
    public class MessagesAndNewsTests : AppTest
    {
        [Fact]
        public void EachMessageIsACardWithItsLinksAndHomeThenCountsOnlyNewerOnes()
        {
            SignIn();
            WaitFor(() => IsVisible("lblPersonalMessages"), "the message count");
            OpenMenu("پیامهای شخصی");
            WaitForPage<MessagesPage>();

            // The page shows three messages, the newest with id 13, and stores that id once
            // loaded.
            WaitFor(() => SecureStorage.GetAsync("latestMessageId").Result == "13", "the newest message id");
            var cards = Ui(() => Find<StackLayout>("stkMessages").Children.Select(card => Descendants(card).OfType<Label>().ToList()).ToList());
            Assert.Equal(3, cards.Count);
            // A card's second label has null Text here because a body with a link is built as
            // FormattedText, split into text, link and trailing-text spans.
            Assert.Equal(new[] { "ثبت نام ترم پاییز", null, "آموزش", "1405/09/14 09:00" }, cards[0].Select(l => l.Text));
            var spans = cards[0][1].FormattedText.Spans;
            Assert.Equal(new[] { "ثبت نام ترم پاییز آغاز شد. جزئیات: ", "https://www.institute-portal.example/news/fall", "عجله کنید " }, spans.Select(s => s.Text));
            // Running the link span's tap command opens the link with the launcher.
            Ui(() => ((TapGestureRecognizer)spans[1].GestureRecognizers[0]).Command.Execute(null));
            WaitFor(() => Requests.Made.Contains("Launcher https://www.institute-portal.example/news/fall"), "the link");
            // A body without a link uses plain Text.
            Assert.Equal("به نرم افزار دانشجویان خوش آمدید. ", cards[2][1].Text);

            // After message 15 is added and the page refreshes, it shows four cards and stores 15,
            // so Home has no unread message left.
            Api.Change(d => d.Messages.Add(new AppMessage { AppMessageID = 15, UserId = 1001, CreatedOn = DateTime.Now, MessageTitle = "جدید", MessageText = "پیام جدید", SenderName = "آموزش" }));
            PullToRefresh("RefreshV");
            WaitFor(() => SecureStorage.GetAsync("latestMessageId").Result == "15", "the refreshed messages");
            Assert.Equal(4, Ui(() => Find<StackLayout>("stkMessages").Children.Count));

            OpenMenu("خانه");
            WaitForPage<HomePage>();
            WaitFor(() => !IsVisible("lblPersonalMessages"), "no unread message on home");
        }

        /// <summary>
        /// Each case pairs a menu title with the category id its list must show and the title its
        /// page must carry.
        /// </summary>
        [Theory]
        [InlineData("اطلاعیه ها", 1, "اطلاعیه ها و زمانبندی کلاسها")]
        [InlineData("دوره ها", 2, "دوره های جدید")]
        [InlineData("اخبار نصیر", 3, "اخبار مدرسه")]
        public void ANewsListShowsItsCategoryAndATappedItemOpensItsPage(string menu, int category, string pageTitle)
        {
            SignIn();
            OpenMenu(menu);
            WaitFor(() => Shown.Title == pageTitle && Find<ListView>("lstNews").ItemsSource != null, "the news");

            // The list must match that category's news, newest first.
            var expected = Api.Data.News.Where(n => n.CategoryId == category).OrderByDescending(n => n.CreatedOn).Select(n => n.NewsTitle);
            Assert.Equal(expected, Ui(() => Find<ListView>("lstNews").ItemsSource.Cast<SimpleEvvomexNew>().Select(n => n.NewsTitle)));

            var news = new News { NewsId = Guid.NewGuid(), CategoryId = category, CreatedOn = DateTime.Now, NewsTitle = "خبر تازه", NewsText = "متن خبر تازه" };
            Api.Change(d => d.News.Add(news));
            PullToRefresh("RefreshV");
            WaitFor(() => Ui(() => Find<ListView>("lstNews").ItemsSource.Cast<SimpleEvvomexNew>().First().NewsTitle) == "خبر تازه", "the refreshed news");

            // Tapping the first row, the news just added, opens the web viewer at News/m/ followed
            // by the news id, and the app requests that page from the API.
            Ui(() => Find<ListView>("lstNews").NotifyRowTapped(0, null));
            var page = WaitForPage<WebViewerPage>();
            Assert.Equal(pageTitle, page.Title);
            Assert.Equal(Api.Url + "News/m/" + news.NewsId, Ui(() => ((UrlWebViewSource)Find<WebView>("WViewer").Source).Url));
            WaitFor(() => !IsVisible("ActIndicator"), "the news page");
            Assert.Contains(Api.Requests, r => r == "GET News/m/" + news.NewsId);
        }
    }
}
