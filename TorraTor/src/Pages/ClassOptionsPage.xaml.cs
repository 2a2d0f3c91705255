/*
 * Shows the actions available for one student class, looked up by id in the app-wide
 * App._studentClasses list, and opens a child page for each action. Header labels, the hiding of
 * buttons for finished classes and the unread-count badges are all refreshed in OnAppearing rather
 * than in the constructor.
 */
using TorraTor.Models;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassOptionsPage : ContentPage
    {
        int _ClassId;
        public ClassOptionsPage(int classId)
        {
            InitializeComponent();

            _ClassId = classId;
        }

        protected override void OnAppearing()
        {
            // The lookup reruns every time the page appears, so returning from a child page
            // refreshes the page from the shared list. SingleOrDefault gives null when no entry
            // matches and throws when two entries share the id.
            ClassInfoViewModel ci = App._studentClasses.SingleOrDefault(cl => cl.ClassID == _ClassId);

            if (ci != null)
            {
                Title = ci.ClassCode;
                lblClassInfo.Text = "کلاس:" + ci.ClassCode + "، ترم:" + ci.TermNo + " ، " + ci.ClassPeriodType;
                lblClassInfo2.Text = "استاد:" + ci.TeacherName + "، شعبه:" + ci.BranchTitle;

                // Nothing here makes these buttons visible again once they are hidden.
                if (ci.IsFinished)
                {
                    btnValidateSession.IsEnabled = false;
                    btnValidateSession.IsVisible = false;
                    btnSendFile.IsEnabled = false;
                    btnSendFile.IsVisible = false;
                    btnChatRoom.IsEnabled = false;
                    btnChatRoom.IsVisible = false;
                }
            }

            // A zero count or a missing class clears the badge, so an earlier count does not
            // linger; for example, NewChatMsgs 3 shows "3".
            if (ci != null && ci.NewChatMsgs > 0)
            {
                bdgChatRoom.BadgeText = ci.NewChatMsgs.ToString();
            }
            else
            {
                bdgChatRoom.BadgeText = "";
            }
            if (ci != null && ci.NewReceivedMails > 0)
            {
                bdgReceivedFiles.BadgeText = ci.NewReceivedMails.ToString();
            }
            else
            {
                bdgReceivedFiles.BadgeText = "";
            }
        }

        private void BtnGrades_Clicked(object sender, EventArgs e)
        {
            // Each handler passes the same class id to its new page, and PushAsync is not awaited.
            Navigation.PushAsync(new GradesPage(_ClassId));
        }

        private void BtnFish_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FishPage(_ClassId));
        }

        private void BtnValidateSession_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ValidateSessionPage(_ClassId));
        }

        private void BtnSendFile_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SendFilePage(_ClassId));
        }

        private void BtnReceivedFiles_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ReceivedFilesPage(_ClassId));
        }

        private void BtnChatRoom_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ChatRoomPage(_ClassId));
        }
    }
}
