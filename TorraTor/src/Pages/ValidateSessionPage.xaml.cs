/*
 * Lets a user confirm attendance for a class session. Each time the page appears it asks the API
 * for the session awaiting confirmation for the given class, fills labels from that session and
 * the cached class list, and enables the confirm button only when no validator is recorded.
 * Confirming sends the stored session id with the current user's id and closes the page on
 * success.
 */
using TorraTor.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidateSessionPage : ContentPage
    {
        int _ClassId;
        int _SessionId;
        public ValidateSessionPage(int classId)
        {
            InitializeComponent();
            _ClassId = classId;
            // Stays 0 unless OnAppearing finds a session nobody has validated yet.
            _SessionId = 0;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to the page repeats the lookup.
            var session = await ApiServices.GetClassSessionToValidate(_ClassId);
            if(session != null)
            {
                stkValidate.IsVisible = true;
                stkNothing.IsVisible = false;
                // Single throws if this class id is missing from App._studentClasses or appears
                // more than once.
                var classInfo = App._studentClasses.Single(cls => cls.ClassID == _ClassId); 
                lblClassCode.Text = "کلاس: " + classInfo.ClassCode;
                lblTeacherName.Text = "استاد: " + classInfo.TeacherName;
                lblSessionNo.Text = "جلسه: " + session.SessionNo;
                lblSessionDate.Text = "تاریخ: " + session.SessionDateSh;

                // A ValidatedById of 0 counts as unvalidated, and only then is the session id kept
                // for the button.
                if (session.ValidatedById == 0)
                {
                    _SessionId = session.ClassSessionId;
                    btnValidate.IsEnabled = true;
                    lblVerifiedBefore.IsVisible = false;
                }
                else
                {
                    btnValidate.IsEnabled = false;
                    lblVerifiedBefore.IsVisible = true;
                }
            }
            else
            {
                stkValidate.IsVisible = false;
                stkNothing.IsVisible = true;
            }
        }

        private async void BtnValidate_Clicked(object sender, EventArgs e)
        {
            bool isValidated = await ApiServices.ValidateClassSession(_SessionId, App._CurrentUser.UserId);
            if (isValidated)
            {
                await DisplayAlert("تایید", "حضور در جلسه مورد نظر با موفقیت تایید شد", "تایید");
                await Navigation.PopAsync();
            }
            else
            {
                // On failure the page stays open, so the user can press the button again.
                await DisplayAlert("خطا", "متاسفانه تایید انجام نشد", "تایید");
            }
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
