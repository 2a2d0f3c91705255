using TorraTor.Models;
using TorraTor.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatRoomPage : ContentPage
    {
        /// <summary>
        /// Bound to lstChat; new messages are only ever appended, so the last item is always the
        /// newest shown.
        /// </summary>
        ObservableCollection<Chat> _ChatList;
        int _ClassId;
        /// <summary>
        /// Highest ChatId received so far; starts at 0 and is passed to the server to ask only for
        /// newer messages.
        /// </summary>
        long _latestChatId;
        /// <summary>
        /// Counts the pollings started; a polling ends once the page is left or a later one starts.
        /// </summary>
        int _timerRun;

        public ChatRoomPage(int classId)
        {
            InitializeComponent();

            _ClassId = classId;
            // Single throws if the class is not in App._studentClasses, so the page must only be
            // opened for one of the student's classes.
            var cls = App._studentClasses.Single(tc => tc.ClassID == classId);
            Title = "کلاس " + cls.ClassCode + " ، " + cls.BranchTitle + " ، " + cls.ClassType;

            _latestChatId = 0;
            _ChatList = new ObservableCollection<Chat>();
            lstChat.ItemsSource = _ChatList;
            RefreshChatList();

            // Clears the unread counter for this class once the room is opened.
            cls.NewChatMsgs = 0;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var run = ++_timerRun;
            // Fetches newer messages every 5 seconds while the page is shown.
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                if (run != _timerRun)
                    return false;
                RefreshChatList();
                return true;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Ends the polling; appearing again starts a new one.
            _timerRun++;
        }

        /// <summary>
        /// async void, so callers cannot await it; a timer tick and a send can fetch at the same
        /// time, so messages that an earlier fetch already listed are skipped.
        /// </summary>
        private async void RefreshChatList()
        {
            var chats = await ApiServices.GetChatMsgs(_ClassId, _latestChatId);
            
            if (chats.Count > 0)
            {
                foreach (var item in chats.Where(c => c.ChatId > _latestChatId)) //Show different colors for the current user's own messages
                {
                    if (item.StudentId == App._CurrentUser.UserId)
                    {
                        item.TextColor = "#155724";
                        item.BackgroundColor = "#d4edda";
                        item.BorderColor = "#c3e6cb";
                    }
                    else
                    {
                        item.TextColor = "#0c5460";
                        item.BackgroundColor = "#d1ecf1";
                        item.BorderColor = "#bee5eb";
                    }

                    _ChatList.Add(item);
                }

                // Taken after appending, so _latestChatId moves to the newest message listed.
                var latestChat = _ChatList[_ChatList.Count - 1];
                lstChat.ScrollTo(_ChatList.Count - 1, position: ScrollToPosition.MakeVisible, animate: true);

                _latestChatId = latestChat.ChatId;
            }
        }

        private void BtnSend_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtMsg.Text))
            {
                return;
            }

            var newMsg = new Chat 
            {
                ClassId = _ClassId,
                ChatMsg = txtMsg.Text,
                StudentId = App._CurrentUser.UserId,
                TeacherId = 0,
                SenderName = App._CurrentUser.FullName,
                SendDate = DateTime.Now
            };

            // Blocks the UI thread until the send finishes.
            var result = Task.Run( async () => await ApiServices.SetChatMsg(newMsg)).Result;

            if (result)
            {
                txtMsg.Text = "";
                // Fetches at once so the sent message shows without waiting for the timer.
                RefreshChatList();
            }
            else
            {
                DisplayAlert("خطا", "متاسفانه در هنگام ارسال خطایی رخ داده است", "تایید");
            }
        }

        private void BtnSpeech_Clicked(object sender, EventArgs e)
        {
            ImageButton button = (ImageButton)sender;
            // CommandParameter holds the bound ChatMsg of the tapped row.
            SpeakNow(button.CommandParameter.ToString());
        }

        public async Task SpeakNow(string msg)
        {
            await TextToSpeech.SpeakAsync(msg);
        }
    }
}
