/*
 * Lets a student send a complaint. On appearing, the page fetches the student's profile once,
 * caches it on App and prefills the phone field from it. The send handler checks the form, builds
 * a Discontent from the cached names and the form fields, posts it, and swaps the form for a
 * result panel. Retry swaps back. Sending relies on OnAppearing having filled
 * App._StudentExtraInfo first.
 */
using System;
using System.Threading.Tasks;
using TorraTor.Models;
using TorraTor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiscontentPage : ContentPage
    {
        public DiscontentPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Later appearances reuse the cached profile; .Result blocks until the fetch finishes.
            if (App._StudentExtraInfo == null)
            {
                App._StudentExtraInfo = Task.Run(()=> ApiServices.GetStudentExtraInfo()).Result;
            }
            // Mobile takes precedence over HomePhone; a prefilled mobile number is locked so the sent
            // phone matches the profile. One that is no mobile number (a landline) would never pass
            // the send's check, so it stays editable, as does the field with neither set.
            if (!string.IsNullOrEmpty(App._StudentExtraInfo.Mobile))
            {
                txtPhoneNumber.Text = App._StudentExtraInfo.Mobile;
                txtPhoneNumber.IsEnabled = !PublicTools.IsMobileNumber(txtPhoneNumber.Text);
            }
            else if (!string.IsNullOrEmpty(App._StudentExtraInfo.HomePhone))
            {
                txtPhoneNumber.Text = App._StudentExtraInfo.HomePhone;
                txtPhoneNumber.IsEnabled = !PublicTools.IsMobileNumber(txtPhoneNumber.Text);
            }
        }

        private void BtnSend_Clicked(object sender, EventArgs e)
        {
            // To send, the complaint must have at least 20 characters (19 fails) and the phone
            // must pass IsMobileNumber. Email is optional, but if typed it must pass IsEmail.
            if (string.IsNullOrEmpty(txtDiscontent.Text) || txtDiscontent.Text.Length<20
                || string.IsNullOrEmpty(txtPhoneNumber.Text) || !PublicTools.IsMobileNumber(txtPhoneNumber.Text)
                || (!string.IsNullOrEmpty(txtEmail.Text) && !PublicTools.IsEmail(txtEmail.Text)))
            {
                DisplayAlert("ارسال ناموفق", "لطفاً اطلاعات را کامل وارد نمایید", "تایید");
                return;
            }

            // Names come from the cached profile, not the form; a null email is sent as "".
            var dsc = new Discontent
            {
                FName = App._StudentExtraInfo.FName,
                LName = App._StudentExtraInfo.LName,
                Phone = txtPhoneNumber.Text,
                Email = txtEmail.Text == null ? "" : txtEmail.Text,
                DiscontentText = txtDiscontent.Text
            };

            // The form is hidden before the post, and the handler waits on PostDiscontent's
            // result.
            mainLayout.IsVisible = false;
            resultLayout.IsVisible = true;
            var isSaved = Task.Run(async () => await ApiServices.PostDiscontent(dsc)).Result;
            if (isSaved)
            {
                lblResult.Text = "پیام شما با موفقیت ارسال شد";
                btnRetry.IsVisible = false;
            }
            else
            {
                lblResult.Text = "متاسفانه پیام شما ارسال نشد. شما میتوانید بعداً دوباره سعی نمایید.";
                // Retry is offered only after a failed send.
                btnRetry.IsVisible = true;
            }

        }

        private void BtnRetry_Clicked(object sender, EventArgs e)
        {
            // Retry only toggles visibility, so the entered fields stay for a resend.
            mainLayout.IsVisible = true;
            resultLayout.IsVisible = false;
        }
    }
}
