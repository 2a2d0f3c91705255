/*
 * Tests mailing a class's teacher and reading received mail, through the send page with its sent
 * list, the received-mail page and the text viewer. A file is chosen by setting the picker's
 * ChosenPath before pressing btnPick. Results are checked in Api.Data.Mails, or in Requests.Made
 * for files opened with the launcher. Deletion is tried twice per list: first with alerts
 * declined, which keeps the mail, then accepted, which removes it.
 */
using System.IO;
using System.Linq;
using Plugin.FilePicker;
using SkiaSharp;
using Syncfusion.XForms.BadgeView;
using TorraTor.Models;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace TorraTor.Tests
{
    public class MailTests : AppTest
    {
        /// <summary>
        /// Writes the bytes to a temp file with a fixed prefix, which is why the file names below
        /// start with TorraTor.Tests.
        /// </summary>
        static string NewFile(string name, byte[] bytes)
        {
            var path = Path.Combine(Path.GetTempPath(), "TorraTor.Tests." + name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// Encodes a solid-colour PNG of the given size, for testing image resizing.
        /// </summary>
        static byte[] Png(int width, int height)
        {
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.Teal);
                return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
        }

        static int Rows(string list) => Ui(() => Find<ListView>(list).ItemsSource.Cast<MailMessageViewModel>().Count());

        static void OpenSendMail()
        {
            OpenClassOptions(1);
            Click("btnSendFile");
            WaitForPage<SendFilePage>();
            // The send page hides its activity indicator once the sent mails have loaded.
            WaitFor(() => !IsVisible("activityind"), "the sent mails");
        }

        static void Pick(string path)
        {
            CrossFilePicker.Current.ChosenPath = path;
            Click("btnPick");
        }

        [Fact]
        public void AnImageIsResizedToFitAndSentAsJpegThenTheFormIsClearedAndTheListReloaded()
        {
            SignIn();
            OpenSendMail();
            Assert.Equal("ارسال ایمیل ENG-501", Shown.Title);
            Assert.Equal(1, Rows("lstSentFiles"));

            // A 2400 by 1800 PNG is sent as a 1200 by 900 JPEG, keeping the 4:3 ratio. Its name is
            // lowercased and its extension changed to .jpg.
            Pick(NewFile("Photo.PNG", Png(2400, 1800)));
            WaitFor(() => Text("lblFileName") == "TorraTor.Tests.Photo.PNG", "the chosen file");
            Type("txtSubject", "Homework photo");
            Click("btnSend");

            WaitFor(() => Alerted("ایمیل با موفقیت ارسال شد"), "the sent alert");
            var mail = Api.Data.Mails.Last();
            Assert.Equal("torrator.tests.photo.jpg", mail.FileName);
            using (var sent = SKBitmap.Decode(mail.DataBytes))
                Assert.Equal((1200, 900), (sent.Width, sent.Height));
            Assert.Equal(SKEncodedImageFormat.Jpeg, SKCodec.Create(new MemoryStream(mail.DataBytes)).EncodedFormat);
            // After sending, the list reloads with the new mail first, and the subject and file
            // fields are reset.
            WaitFor(() => Rows("lstSentFiles") == 2, "the reloaded list");
            Assert.Equal("Homework photo", Ui(() => Find<ListView>("lstSentFiles").ItemsSource.Cast<MailMessageViewModel>().First().Subject));
            Assert.Equal("", Find<Entry>("txtSubject").Text);
            Assert.Equal("فایلی انتخاب نشده (اختیاری)", Text("lblFileName"));
        }

        [Fact]
        public void TheSubjectAndBodyRulesAndTheFiveMegabyteLimitAreKept()
        {
            SignIn();
            OpenSendMail();

            // The rules apply in order: an empty subject is refused, then "Help", at 4 letters,
            // fails the 5-letter minimum.
            Click("btnSend");
            WaitFor(() => Alerted("لطفاً عنوان را مشخص کنید"), "the subject alert");
            Type("txtSubject", "Help");
            Click("btnSend");
            WaitFor(() => Alerted("عنوان باید حداقل 5 حرف داشته باشد"), "the short-subject alert");

            Type("txtSubject", "A question");
            // The file is 5 × 1024 × 1024 + 1 = 5,242,881 bytes, one byte over the limit, so it is
            // refused and no file stays chosen.
            Pick(NewFile("big.pdf", new byte[5 * 1024 * 1024 + 1]));
            WaitFor(() => Alerted("فایل انتخاب شده نمیتواند بیش از 5 مگابایت باشد"), "the size alert");
            Assert.Equal("فایلی انتخاب نشده (اختیاری)", Text("lblFileName"));
            // With no file, the 9-letter body fails the 10-letter minimum, and none of the refused
            // sends reaches the API.
            Type("txtBody", "Too short");
            Click("btnSend");
            WaitFor(() => Alerted("ایمیل ارسالی باید شامل فایل یا متن حداقل 10 حرفی باشد"), "the body alert");
            Assert.DoesNotContain(Api.Requests, r => r.Contains("SendStMail"));
        }

        [Fact]
        public void ASentMailOpensItsFileShowsItsBodyAndIsDeletedOnlyOnceConfirmed()
        {
            SignIn();
            OpenSendMail();
            Pick(NewFile("notes.txt", new byte[] { 1, 2, 3 }));
            Type("txtSubject", "My notes");
            Type("txtBody", "The notes of the last session");
            Click("btnSend");
            WaitFor(() => Rows("lstSentFiles") == 2, "the reloaded list");
            // A file that is not an image is sent with its bytes unchanged.
            Assert.Equal(new byte[] { 1, 2, 3 }, Api.Data.Mails.Last().DataBytes);

            // The new mail has id 4, and its file is opened from the API's MailFiles folder under
            // that id.
            ClickInRow("lstSentFiles", 0, "btnPlay");
            WaitFor(() => Requests.Made.Contains("Launcher " + Api.Url + "MailFiles/4/TorraTor.Tests.notes.txt"), "the file");
            ClickInRow("lstSentFiles", 0, "btnShowBody");
            WaitForPage<TextViewerPage>();
            Assert.Equal(("My notes", "The notes of the last session"), (Shown.Title, Text("lblBody")));
            Back();
            WaitForPage<SendFilePage>();

            // Declining the alert keeps mail 4; accepting it deletes the mail and reloads the
            // list.
            HeadlessPlatform.AcceptAlerts = false;
            ClickInRow("lstSentFiles", 0, "btnDelete");
            WaitFor(() => Alerted("آیا از حذف این ایمیل ارسال شده برای استاد اطمینان دارید؟"), "the question");
            Assert.Contains(Api.Data.Mails, m => m.MailMessageId == 4);
            HeadlessPlatform.AcceptAlerts = true;
            ClickInRow("lstSentFiles", 0, "btnDelete");
            WaitFor(() => Rows("lstSentFiles") == 1, "the list without the mail");
            Assert.DoesNotContain(Api.Data.Mails, m => m.MailMessageId == 4);
        }

        [Fact]
        public void ReceivedMailsAreListedNewestFirstOpenedAndCountedAsRead()
        {
            SignIn();
            OpenClassOptions(1);
            Click("btnReceivedFiles");
            WaitForPage<ReceivedFilesPage>();

            WaitFor(() => IsVisible("lstReceivedFiles") && !IsVisible("activityind"), "the received mails");
            // The teacher's mails are listed newest first. Row 1 holds the older mail, whose file
            // is under id 1.
            Assert.Equal(new[] { "تغییر زمان کلاس", "تمرین درس پنجم" }, Ui(() => Find<ListView>("lstReceivedFiles").ItemsSource.Cast<MailMessageViewModel>().Select(m => m.Subject)));
            ClickInRow("lstReceivedFiles", 1, "btnPlay");
            WaitFor(() => Requests.Made.Contains("Launcher " + Api.Url + "MailFiles/1/lesson5.pdf"), "the file");
            ClickInRow("lstReceivedFiles", 0, "btnShowBody");
            WaitForPage<TextViewerPage>();
            Assert.Equal("جلسه شنبه ساعت 18 برگزار میشود.", Text("lblBody"));

            Back();
            WaitForPage<ReceivedFilesPage>();
            Back();
            WaitForPage<ClassOptionsPage>();
            // Back on class options the received-mail badge is empty, so opening the list counted
            // the mails as read.
            Assert.Equal("", Ui(() => Find<SfBadgeView>("bdgReceivedFiles").BadgeText));
        }

        [Fact]
        public void AReceivedMailIsRepliedToAndDeletedOnlyOnceConfirmed()
        {
            SignIn();
            OpenClassOptions(1);
            Click("btnReceivedFiles");
            WaitForPage<ReceivedFilesPage>();
            WaitFor(() => IsVisible("lstReceivedFiles") && !IsVisible("activityind"), "the received mails");

            // Reply opens the send page for the same class.
            ClickInRow("lstReceivedFiles", 0, "btnReply");
            WaitForPage<SendFilePage>();
            Assert.Equal("ارسال ایمیل ENG-501", Shown.Title);
            Back();
            WaitForPage<ReceivedFilesPage>();

            // Mail 2 is the newest received mail, in row 0; declining keeps it, accepting deletes
            // it.
            HeadlessPlatform.AcceptAlerts = false;
            ClickInRow("lstReceivedFiles", 0, "btnDelete");
            WaitFor(() => Alerted("آیا از حذف این ایمیل اطمینان دارید؟"), "the question");
            Assert.Contains(Api.Data.Mails, m => m.MailMessageId == 2);
            HeadlessPlatform.AcceptAlerts = true;
            ClickInRow("lstReceivedFiles", 0, "btnDelete");
            WaitFor(() => Rows("lstReceivedFiles") == 1, "the list without the mail");
            Assert.DoesNotContain(Api.Data.Mails, m => m.MailMessageId == 2);
        }

        [Fact]
        public void AClassWithoutReceivedMailSaysSo()
        {
            SignIn();
            OpenClassOptions(0);
            Click("btnReceivedFiles");
            WaitForPage<ReceivedFilesPage>();

            // With no received mail the page shows its empty text and hides the list.
            WaitFor(() => IsVisible("lblNothing"), "the no-mail text");
            Assert.False(IsVisible("lstReceivedFiles"));
        }
    }
}
