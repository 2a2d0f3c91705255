/*
 * Tests the signed-in student's home page: name, photo, class count, unread-message and new-mail
 * counts, the notification built from those counts, and the exam and online-class links.
 * Notifications are read from the host's notification manager found through DependencyService.
 * Links opened on the device are read from Requests.Made. The unread count depends on the last
 * message id kept in SecureStorage under latestMessageId.
 */
using System;
using System.Linq;
using InstituteApi;
using TorraTor.Codes;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TorraTor.Tests
{
    public class HomeTests : AppTest
    {
        /// <summary>
        /// Casts the registered INotificationManager to the host's type so tests can read what was
        /// scheduled.
        /// </summary>
        static TorraTorHost.NotificationManager Notifications =>
            (TorraTorHost.NotificationManager)DependencyService.Get<INotificationManager>();

        [Fact]
        public void HomeShowsTheStudentTheirExamsClassesAndCounts()
        {
            SignIn();
            // Waiting for the notification ensures the counts below have loaded.
            WaitFor(() => Notifications.Scheduled.Count == 1, "the notification");

            Assert.Equal("سارا محمدی", Shown.Title);
            Assert.Equal(new Uri(Api.Url + "EvvomexFtpRoot/Pics/st1001.jpg"), Ui(() => ((UriImageSource)Find<Image>("imgUser").Source).Uri));
            Assert.Equal("کد دانشجویی : st1001", Text("lblStCode"));
            Assert.Equal("تعداد کلاسها : 3", Text("lblClassesCount"));
            Assert.Equal("شما 3 پیام خوانده نشده دارید", Text("lblPersonalMessages"));
            Assert.Equal("شما 2 ایمیل دریافتی جدید دارید", Text("lblReceivedFiles"));
            // One notification combines both counts: 3 unread messages and 2 received mails.
            Assert.Equal("شما 3 پیام خوانده نشده و 2 ایمیل دریافتی دارید", Notifications.Scheduled[0].Message);
            Assert.True(IsVisible("lstExams"));

            // The first exam's button opens the exam page in the browser.
            ClickInRow("lstExams", 0, "btnDoExam");
            WaitFor(() => Requests.Made.Contains("Browser https://exam.school.example/Exam/958d1fb3-915e-46c1-b3d2-17cdf38e2524"), "the exam page");

            Assert.Equal("ENG-501", OpenClassOptions(1).Title);
        }

        [Fact]
        public void AStudentWithoutClassesOrPhotoIsToldSo()
        {
            // Clearing the photo URL leaves the image with no source. A student with no classes,
            // messages or mails gets no notification.
            Api.Change(d => d.Students.Single(s => s.UserId == 1003).PicUrl = null);
            SignIn("st1003", "pass1003");

            Assert.Null(Ui(() => Find<Image>("imgUser").Source));
            WaitFor(() => Text("lblClassesCount") == "شما در هیچ کلاسی ثبت نام نکرده اید", "the no-class text");
            WaitFor(() => !IsVisible("lstExams"), "the exams");
            WaitFor(() => !IsVisible("lblPersonalMessages"), "the message count");
            Assert.False(IsVisible("lblReceivedFiles"));
            Assert.Empty(Notifications.Scheduled);
        }

        [Fact]
        public void AnOnlineClassLinkOpensAndABadOneIsRefused()
        {
            SignIn();
            WaitFor(() => Find<ListView>("lstClasses").ItemsSource != null, "home's classes");

            ClickInRow("lstClasses", 0, "btnGotoOnlineClass");
            WaitFor(() => Requests.Made.Contains("Browser https://meet.institute-portal.example/onl-502"), "the online class");

            // After the link is changed to text that is not a URL and Home refreshes, the same
            // button alerts instead of opening the browser.
            Api.Change(d => d.Classes.Single(c => c.ClassID == 502).ClassUrl = "meet onl-502");
            PullToRefresh("RefreshV");
            WaitFor(() => !Find<RefreshView>("RefreshV").IsRefreshing, "the refresh");
            ClickInRow("lstClasses", 0, "btnGotoOnlineClass");
            WaitFor(() => Alerted("لینک مربوط به کلاس آنلاین، صحیح نمیباشد"), "the bad-link alert");
        }

        [Fact]
        public void OnlyNewerMessagesAreCountedAChangeIsNotifiedAndTheNotificationOpensMessages()
        {
            // With 12 stored as the last seen id, only newer messages are counted: one at first,
            // then two once message 15 arrives.
            SecureStorage.SetAsync("latestMessageId", "12").Wait();
            SignIn();
            WaitFor(() => Text("lblPersonalMessages") == "شما 1 پیام خوانده نشده دارید", "the message count");

            Api.Change(d => d.Messages.Add(new AppMessage { AppMessageID = 15, UserId = 1001, CreatedOn = DateTime.Now, SenderName = "آموزش", MessageTitle = "جدید", MessageText = "پیام جدید" }));
            PullToRefresh("RefreshV");
            WaitFor(() => Text("lblPersonalMessages") == "شما 2 پیام خوانده نشده دارید", "the new count");
            // The changed count schedules a second notification. Receiving it opens the messages
            // page, which stores 15 as the newest id.
            WaitFor(() => Notifications.Scheduled.Count == 2, "the second notification");

            Ui(() => Notifications.ReceiveNotification("آموزشگاه نمونه", Notifications.Scheduled[1].Message));
            WaitForPage<MessagesPage>();
            WaitFor(() => SecureStorage.GetAsync("latestMessageId").Result == "15", "the messages");
        }
    }
}
