/*
 * Lets a student compose a message for one class, optionally attach a picked file of at most 5 MB,
 * send it through ApiServices, and then view, open, delete or read the messages already sent. The
 * constructor stores the class id that every API call uses. ShowSentFiles reloads _sentMails each
 * time the page appears and after each successful send or delete. The picked file stays in _File
 * from btnPick_Clicked until a successful send disposes and clears it. Row buttons pass a mail id
 * or a URL through CommandParameter.
 */
using Plugin.FilePicker.Abstractions;
using TorraTor.Models;
using TorraTor.Services;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.FilePicker;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendFilePage : ContentPage
    {
        /// <summary>
        /// Null means no attachment.
        /// </summary>
        FileData _File;
        int _ClassId;
        /// <summary>
        /// BtnShowBody_Clicked looks rows up here, so this must be the list the view is showing.
        /// </summary>
        List<MailMessageViewModel> _sentMails;

        public SendFilePage(int classId)
        {
            InitializeComponent();

            _ClassId = classId;
            // When no class has this id, SingleOrDefault returns null and the default title stays;
            // it throws if two classes share the id.
            var curClass = App._studentClasses.SingleOrDefault(cl => cl.ClassID == _ClassId);
            if (curClass != null)
            {
                Title = "ارسال ایمیل " + curClass.ClassCode;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ShowSentFiles();
        }

        private async Task ShowSentFiles()
        {
            activityind.IsVisible = true;
            _sentMails = await ApiServices.GetStSentMails(App._CurrentUser.UserId, _ClassId);
            activityind.IsVisible = false;

            // With no sent mails, the heading and the list are both hidden rather than showing an
            // empty list.
            if (_sentMails.Count == 0)
            {
                lblFilesList.IsVisible = false;
                lstSentFiles.IsVisible = false;
            }
            else
            {
                lblFilesList.IsVisible = true;
                lstSentFiles.IsVisible = true;
                foreach (var mail in _sentMails)
                {
                    // Display fields are filled in place before binding: the creation time is
                    // converted for display, and App._BaseApiUrl is prefixed to FileUrl.
                    mail.CreatedOnSh = PublicTools.MiladiToShamsiTime(mail.CreatedOn);
                    mail.FileUrl = App._BaseApiUrl + mail.FileUrl;
                }
                lstSentFiles.ItemsSource = _sentMails;
            }
        }



        async private void btnPick_Clicked(object sender, EventArgs e)
        {
            _File = await CrossFilePicker.Current.PickFile();
            if (_File != null)
            {
                // The limit is 5 * 1024 * 1024 = 5,242,880 bytes, so a file of exactly that size
                // is accepted.
                if (_File.DataArray.Count() <= 1024 * 1024 * 5)
                {
                    lblFileName.Text = _File.FileName;
                }
                else
                {
                    await DisplayAlert("خطا", "فایل انتخاب شده نمیتواند بیش از 5 مگابایت باشد", "تایید");
                    lblFileName.Text = "فایلی انتخاب نشده (اختیاری)";
                    // A file that is too large is renamed, disposed and dropped, so
                    // BtnSend_Clicked sees no attachment.
                    _File.FileName = "";
                    _File.Dispose();
                    _File = null;
                }
            }
        }

        async private void BtnSend_Clicked(object sender, EventArgs e)
        {
            // Validation order: a subject is required and needs at least 5 characters. Only when
            // no file is attached must the body have at least 10 characters, so a mail with a file
            // may have an empty body.
            if (String.IsNullOrEmpty(txtSubject.Text))
            {
                await DisplayAlert("خطا", "لطفاً عنوان را مشخص کنید", "تایید");
                return;
            }
            if (txtSubject.Text.Length < 5)
            {
                await DisplayAlert("خطا", "عنوان باید حداقل 5 حرف داشته باشد", "تایید");
                return;
            }

            if (_File == null)
            {
                if (String.IsNullOrEmpty(txtBody.Text) || txtBody.Text.Length < 10)
                {
                    await DisplayAlert("خطا", "ایمیل ارسالی باید شامل فایل یا متن حداقل 10 حرفی باشد", "تایید");
                    return;
                }
            }

            byte[] fileBytes = null;
            if (_File != null)
            {
                // The extension check is case-insensitive. Images go through ResizeImageByService
                // with 1200 by 1200 and the file path, and their name is lowercased with the
                // extension rewritten, so "Photo.PNG" becomes "photo.jpg".
                if (_File.FileName.ToLower().EndsWith(".jpg") ||
                    _File.FileName.ToLower().EndsWith(".jpeg") ||
                    _File.FileName.ToLower().EndsWith(".png"))
                {
                    fileBytes = PublicTools.ResizeImageByService(_File.DataArray, 1200, 1200, _File.FilePath);
                    _File.FileName = _File.FileName.ToLower();
                    // Replace changes every occurrence in the name, not only the ending.
                    _File.FileName = _File.FileName.Replace(".png", ".jpg");
                    _File.FileName = _File.FileName.Replace(".jpeg", ".jpg");
                }
                else
                {
                    fileBytes = _File.DataArray;
                }
            }

            var mail = new MailMessage()
            {
                DataBytes = fileBytes,
                FileName = _File == null ? "" : _File.FileName,
                Subject = txtSubject.Text,
                Body = txtBody.Text,
                SenderId = App._CurrentUser.UserId,
                ClassId = _ClassId,
            };

            try
            {
                activityind.IsVisible = true;
                var result = await ApiServices.SendStMail(mail);
                activityind.IsVisible = false;
                // When the result is false, the inputs and the file are kept so the user can
                // retry.
                if (result)
                {
                    await DisplayAlert("ارسال شد", "ایمیل با موفقیت ارسال شد", "تایید");
                    txtSubject.Text = "";
                    txtBody.Text = "";
                    lblFileName.Text = "فایلی انتخاب نشده (اختیاری)";
                    if (_File != null)
                    {
                        _File.Dispose();
                        _File = null;
                    }
                    await ShowSentFiles();

                }
                else
                {
                    await DisplayAlert("خطا", "ایمیل ارسال نشد", "تایید");
                }
            }
            catch (Exception ex)
            {
                // If SendStMail throws, the hide inside the try is skipped, so the spinner is
                // hidden here.
                activityind.IsVisible = false;
                await DisplayAlert("خطا", ex.Message, "تایید");
            }
        }

        async private void BtnPlay_Clicked(object sender, EventArgs e)
        {
            await Launcher.TryOpenAsync((((ImageButton)sender).CommandParameter).ToString()).ConfigureAwait(false);
        }

        async private void BtnDelete_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("حذف", "آیا از حذف این ایمیل ارسال شده برای استاد اطمینان دارید؟", "بله", "خیر"))
            {
                // The list reloads only after the API reports that the deletion succeeded.
                if (await ApiServices.DeleteStMailMessage(Convert.ToInt32(((ImageButton)sender).CommandParameter)))
                {
                    await ShowSentFiles();
                }
                else
                {
                    await DisplayAlert("خطا", "بروز خطا در هنگام حذف ایمیل", "تایید");
                }
            }
        }

        private void BtnShowBody_Clicked(object sender, EventArgs e)
        {
            var btn = (ImageButton)sender;
            var messageId = Convert.ToInt32((btn.CommandParameter));
            // Single throws if the id is missing from _sentMails or appears twice.
            var mail = _sentMails.Single(msg => msg.MailMessageId == messageId);
            // PushAsync is not awaited, so the handler returns before navigation finishes.
            Navigation.PushAsync(new TextViewerPage(mail.Subject, "متن توضیحات:", mail.Body));
        }
    }
}
