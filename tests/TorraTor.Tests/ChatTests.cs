using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Syncfusion.XForms.BadgeView;
using TorraTor.Models;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TorraTor.Tests
{
    public class ChatTests : AppTest
    {
        /// <summary>
        /// Copies the items on the main thread, so an assertion compares a snapshot that a later
        /// fetch cannot change under it.
        /// </summary>
        static List<Chat> Messages() => Ui(() => Find<CollectionView>("lstChat").ItemsSource.Cast<Chat>().ToList());

        [Fact]
        public void TheChatShowsOwnMessagesInGreenSendsReadsAloudAndClearsTheBadge()
        {
            SignIn();
            OpenClassOptions(0);
            Click("btnChatRoom");
            WaitForPage<ChatRoomPage>();

            WaitFor(() => Messages().Count == 4, "the messages");
            // Of the four seeded messages only the first is the signed-in student's, in the
            // own-message colour; the other three use the second colour.
            Assert.Equal(new[] { "#155724", "#0c5460", "#0c5460", "#0c5460" }, Messages().Select(m => m.TextColor));
            Type("txtMsg", "See you tonight");
            Click("btnSend");
            WaitFor(() => Messages().Count == 5, "the sent message");
            Assert.Equal("", Find<Editor>("txtMsg").Text);
            Assert.Equal(("See you tonight", "#155724"), (Messages()[4].ChatMsg, Messages()[4].TextColor));
            Assert.Contains(Api.Data.Chats, c => c.ChatMsg == "See you tonight" && c.StudentId == 1001);

            // Two sends before either fetch returns: each message is listed once.
            Ui(() =>
            {
                // Both sends run inside one main-thread call, because nested Ui calls run directly
                // there, so no fetch can finish between them.
                foreach (var text in new[] { "First", "Second" })
                {
                    Type("txtMsg", text);
                    Click("btnSend");
                }
            });
            WaitFor(() => Messages().Count >= 7, "both messages");
            // The pause gives a late duplicate time to appear before the exact list is checked.
            Thread.Sleep(1000);
            Assert.Equal(new[] { "See you tonight", "First", "Second" }, Messages().Skip(4).Select(m => m.ChatMsg));

            // Builds the third message's item from the template and reads it aloud; the recorded
            // request carries that message's text.
            ClickInItem("lstChat", 2, "btnSpeech");
            WaitFor(() => Requests.Made.Contains("TextToSpeech Please read page 12 before the next session"), "the speech");

            Back();
            WaitForPage<ClassOptionsPage>();
            Assert.Equal("", Ui(() => Find<SfBadgeView>("bdgChatRoom").BadgeText));
        }

        [Fact]
        public void ABlankMessageIsNotSentAndAnotherStudentsMessageArrivesWithinFiveSecondsOfComingBack()
        {
            SignIn();
            OpenClassOptions(0);
            Click("btnChatRoom");
            WaitForPage<ChatRoomPage>();
            WaitFor(() => Messages().Count == 4, "the messages");

            Type("txtMsg", "   ");
            Click("btnSend");
            // Checked right after the click: a blank message makes no SetChatMsg request at all.
            Assert.DoesNotContain(Api.Requests, r => r.Contains("SetChatMsg"));

            // On another tab the room fetches nothing; back on it, it fetches again.
            OpenMenu("امکانات");
            WaitForPage<ToolsPage>();
            var fetches = Api.Requests.Count(r => r.Contains("GetChatMsgs"));
            // Six seconds is longer than the five seconds in the test's name, so a room that kept
            // polling off its tab would have fetched again.
            Thread.Sleep(6000);
            Assert.Equal(fetches, Api.Requests.Count(r => r.Contains("GetChatMsgs")));
            OpenMenu("خانه");
            WaitForPage<ChatRoomPage>();
            // A message from student 1002 that is added only on the server must reach the list
            // through polling.
            Api.Change(d => d.Chats.Add(new InstituteApi.Chat { ChatId = 9, ClassId = 502, StudentId = 1002, SenderName = "رضا احمدی", SendDate = DateTime.Now, ChatMsg = "Is the class online tonight?" }));
            WaitFor(() => Messages().Count == 5, "the new message");
            Assert.Equal(("Is the class online tonight?", "#0c5460"), (Messages()[4].ChatMsg, Messages()[4].TextColor));
        }

        [Fact]
        public void ToolsLeadToTheDictionaryAndToTheChatOfAnUnfinishedClass()
        {
            SignIn();
            WaitFor(() => Find<ListView>("lstClasses").ItemsSource != null, "home's classes");
            OpenMenu("امکانات");
            WaitForPage<ToolsPage>();

            Click("btnDictionary");
            WaitForPage<DictionaryPage>();
            Assert.Equal("https://translate.google.com/#view=home&op=translate&sl=en&tl=fa", Ui(() => ((UrlWebViewSource)Find<WebView>("WViewer").Source).Url));
            Back();
            WaitForPage<ToolsPage>();

            Click("btnChatRoom");
            WaitForPage<ChatRoomSelectClassPage>();
            // The classes are listed as ONL-502 then ENG-501, so index 1 opens ENG-501, whose
            // code, branch and course make up the room's title.
            Assert.Equal(new[] { "ONL-502", "ENG-501" }, Ui(() => Find<CollectionView>("lstClasses").ItemsSource.Cast<ClassInfoViewModel>().Select(c => c.ClassCode)));
            ClickInItem("lstClasses", 1, "btnChat");
            WaitForPage<ChatRoomPage>();
            Assert.Equal("کلاس ENG-501 ، شعبه مرکزی ، General English", Shown.Title);
        }
    }
}
