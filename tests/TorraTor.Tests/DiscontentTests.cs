/*
 * Tests the complaints form. The phone field is prefilled, and locked when the student has a
 * mobile number. Incomplete or wrong input is refused with one alert, and after posting the page
 * switches between the form and a result panel. Refused sends are confirmed by the absence of a
 * PostDiscontent request in Api.Requests; sent ones by Api.Data.Discontents.
 */
using System.Linq;
using TorraTor.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace TorraTor.Tests
{
    public class DiscontentTests : AppTest
    {
        const string Complaint = "کلاس ساعت 17 بسیار شلوغ است و جای نشستن نیست";

        static void OpenDiscontents()
        {
            OpenMenu("انتقادات و پیشنهادات");
            WaitForPage<DiscontentPage>();
        }

        [Fact]
        public void AComplaintIsSentWithTheLockedMobileNumber()
        {
            SignIn();
            OpenDiscontents();

            // The student's mobile number is filled in and disabled, so it is sent unchanged.
            Assert.Equal("09121234567", Find<Entry>("txtPhoneNumber").Text);
            Assert.False(Find<Entry>("txtPhoneNumber").IsEnabled);
            Type("txtDiscontent", Complaint);
            Click("btnSend");

            WaitFor(() => IsVisible("resultLayout"), "the result");
            Assert.False(IsVisible("mainLayout") || IsVisible("btnRetry"));
            Assert.Equal("پیام شما با موفقیت ارسال شد", Text("lblResult"));
            var sent = Api.Data.Discontents.Single();
            // No email was typed, so the posted complaint carries an empty string for it.
            Assert.Equal(("سارا", "محمدی", "09121234567", "", Complaint), (sent.FName, sent.LName, sent.Phone, sent.Email, sent.DiscontentText));
        }

        [Fact]
        public void AShortTextABadEmailOrAPhoneThatIsNoMobileIsRefusedAndAHomePhoneCanBeCorrected()
        {
            // This student has only a home phone, a landline: it is prefilled and left open.
            SignIn("st1002", "pass1002");
            OpenDiscontents();
            Assert.Equal("02144556677", Find<Entry>("txtPhoneNumber").Text);
            Assert.True(Find<Entry>("txtPhoneNumber").IsEnabled);

            // Three sends are refused in turn: a text too short, then an email the app rejects,
            // then a valid email with the landline still in the phone field. Each raises the same
            // fill-in alert, counted to three.
            Type("txtDiscontent", "کلاس شلوغ است");
            Click("btnSend");
            Type("txtDiscontent", Complaint);
            Type("txtEmail", "ab@x.com");
            Click("btnSend");
            Type("txtEmail", "reza@example.com");
            Click("btnSend");

            WaitFor(() => HeadlessPlatform.Alerts.Count(a => a.Message == "لطفاً اطلاعات را کامل وارد نمایید") == 3, "three refusals");
            Assert.True(IsVisible("mainLayout"));
            Assert.DoesNotContain(Api.Requests, r => r.Contains("PostDiscontent"));

            // Replacing the landline with a mobile number lets the same text and email be sent.
            Type("txtPhoneNumber", "09121112233");
            Click("btnSend");
            WaitFor(() => Api.Data.Discontents.Count == 1, "the complaint");
            Assert.Equal("09121112233", Api.Data.Discontents.Single().Phone);
        }

        [Fact]
        public void AFailedPostOffersARetryThatBringsBackTheForm()
        {
            // The API is set to refuse complaints before sign-in, so the first post fails.
            Api.Change(d => d.AcceptsDiscontents = false);
            SignIn();
            OpenDiscontents();
            Type("txtDiscontent", Complaint);
            Type("txtEmail", "sara@example.com");
            Click("btnSend");

            WaitFor(() => IsVisible("btnRetry"), "the retry button");
            Assert.Equal("متاسفانه پیام شما ارسال نشد. شما میتوانید بعداً دوباره سعی نمایید.", Text("lblResult"));
            // Retry shows the form again with the text and email kept, so the next send reposts
            // them unchanged.
            Click("btnRetry");
            Assert.True(IsVisible("mainLayout") && !IsVisible("resultLayout"));
            Assert.Equal((Complaint, "sara@example.com"), (Find<Editor>("txtDiscontent").Text, Find<Entry>("txtEmail").Text));

            Api.Change(d => d.AcceptsDiscontents = true);
            Click("btnSend");
            WaitFor(() => Api.Data.Discontents.Count == 1, "the complaint");
        }
    }
}
