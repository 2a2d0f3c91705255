/*
 * Drives the class pages reached from Home, picking a class by its index in Home's list, and
 * checks what each page shows against the test API's seeded data. Each test signs in, opens class
 * options, presses a button and waits for the target page, and often for a control that only
 * changes once loading ends, before reading anything. Some tests change the API's data through
 * Api.Change partway through to make a page reload or refuse an action. They then read Api.Data to
 * confirm what the app posted.
 */
using System.Linq;
using Syncfusion.XForms.BadgeView;
using TorraTor.Pages;
using Xamarin.Forms;
using Xunit;

namespace TorraTor.Tests
{
    /// <summary>
    /// Home lists the classes newest first: ONL-502 (online), ENG-501, ENG-401 (finished).
    /// </summary>
    public class ClassPagesTests : AppTest
    {
        /// <summary>
        /// Reads the named badge view's text on the shown page; the tests treat an empty text as no
        /// new items.
        /// </summary>
        static string Badge(string name) => Ui(() => Shown.FindByName<SfBadgeView>(name).BadgeText);

        [Fact]
        public void ClassOptionsShowTheClassAndItsNewChatMessagesAndMails()
        {
            // Index 1 is ENG-501, with two new received mails and no new chat messages; index 0,
            // the online class, has the reverse.
            SignIn();
            OpenClassOptions(1);

            Assert.Equal("کلاس:ENG-501، ترم:تابستان 1405 ، فشرده نیمه 1", Text("lblClassInfo"));
            Assert.Equal("استاد:مریم کریمی، شعبه:شعبه مرکزی", Text("lblClassInfo2"));
            Assert.Equal("", Badge("bdgChatRoom"));
            Assert.Equal("2", Badge("bdgReceivedFiles"));
            Assert.True(IsVisible("btnValidateSession") && IsVisible("btnSendFile") && IsVisible("btnChatRoom"));

            // Going back and opening another class shows the badges are set per class, not kept
            // from the page shown before.
            Back();
            WaitForPage<HomePage>();
            OpenClassOptions(0);
            Assert.Equal("3", Badge("bdgChatRoom"));
            Assert.Equal("", Badge("bdgReceivedFiles"));
        }

        [Fact]
        public void AFinishedClassHidesAttendanceMailAndChat()
        {
            SignIn();
            OpenClassOptions(2);

            // Attendance, sending mail and the chat room are hidden together, while grades, the
            // receipt and received mails stay available.
            Assert.False(IsVisible("btnValidateSession") || IsVisible("btnSendFile") || IsVisible("btnChatRoom"));
            Assert.True(IsVisible("btnGrades") && IsVisible("btnFish") && IsVisible("btnReceivedFiles"));
        }

        [Fact]
        public void TheReportCardListsTheMainGradesWithTotalsAndTheSundryGrades()
        {
            SignIn();
            OpenClassOptions(1);
            Click("btnGrades");
            WaitForPage<GradesPage>();

            // The sundry grid shows only once the grades have loaded, so waiting on it keeps the
            // reads below from seeing an empty grid.
            WaitFor(() => IsVisible("grdSundryGrades"), "the grades");
            // Skips the grid's first three labels and returns the rest in order, three cells per
            // grade: name, score with two decimals, maximum.
            string[] Cells(string grid) => Ui(() => Shown.FindByName<Grid>(grid).Children.OfType<Label>().Skip(3).Select(l => l.Text).ToArray());
            // The total row sums both columns: 9.50 + 27.00 + 52.50 = 89.00, out of 10 + 30 + 60 =
            // 100.
            Assert.Equal(new[] { "Class Activity", "9.50", "10", "Midterm", "27.00", "30", "Final", "52.50", "60", "Total :", "89.00", "100" }, Cells("grdMainGrades"));
            Assert.Equal(new[] { "Extra Reading", "4.00", "5" }, Cells("grdSundryGrades"));
            Assert.Equal("استاد:مریم کریمی", Text("lblTeacherName"));

            // Back from another tab, the page lists each grade once, with the one added meanwhile.
            Api.Change(d => d.Grades.Add(new InstituteApi.Grade { StudentId = 1001, ClassId = 501, Type = "Sundry", ActionId = 5, ActionName = "Presentation", MaxScore = 5, Score = 5 }));
            // Switching to the tools tab and back to home returns to the grades page, which loads
            // its grades again.
            OpenMenu("امکانات");
            WaitForPage<ToolsPage>();
            OpenMenu("خانه");
            WaitForPage<GradesPage>();
            // The sundry grid grows from three cells to six. The main grid staying at twelve
            // cells, four rows of three, shows the reload did not append a second copy.
            WaitFor(() => Cells("grdSundryGrades").SequenceEqual(new[] { "Extra Reading", "4.00", "5", "Presentation", "5.00", "5" }), "the grades once");
            Assert.Equal(12, Cells("grdMainGrades").Length);
        }

        [Fact]
        public void AClassWithoutGradesSaysSo()
        {
            SignIn();
            OpenClassOptions(0);
            Click("btnGrades");
            WaitForPage<GradesPage>();

            WaitFor(() => IsVisible("lblSundryGrades"), "the no-grades text");
            Assert.Equal("هیچ نمره ای برای این کلاس ثبت نشده است.", Text("lblSundryGrades"));
            Assert.False(IsVisible("grdMainGrades") || IsVisible("grdSundryGrades"));
        }

        [Fact]
        public void TheReceiptShowsBothDiscountsWhatIsLeftToPayAndTheDebt()
        {
            SignIn();
            OpenClassOptions(1);
            Click("btnFish");
            WaitForPage<FishPage>();

            // The registration-date label starts as its bare caption, so a change in its text
            // signals the receipt has loaded.
            WaitFor(() => Text("lblRegDate") != "تاریخ ثبت نام:", "the registration info");
            // Worked chain: a fee of 10,000,000 less the 20% discount of 2,000,000 leaves
            // 8,000,000 payable. Less the 500,000 registration discount, 7,500,000 is left. Less
            // 5,000,000 paid, the debt is 2,500,000.
            Assert.Equal("شهریه:10,000,000", Text("lblFirstCost"));
            Assert.Equal("تخفیف:2,000,000 (20%)", Text("lblDiscount1"));
            Assert.Equal("علت تخفیف:تخفیف خانوادگی", Text("lblDiscountDesc"));
            Assert.Equal("قابل پرداخت:8,000,000", Text("lblCost"));
            Assert.Equal("تخفیف ثبت نام:500,000", Text("lblDiscount2"));
            Assert.Equal("مانده:7,500,000", Text("lblMustPay"));
            Assert.Equal("کل پرداختی:5,000,000", Text("lblSumPaid"));
            Assert.Equal("بدهی : 2,500,000", Text("lblRemaining"));
            Assert.Equal("مهلت پرداخت:1405/05/01", Text("lblMustPayDate"));
            Assert.Equal("تاریخ ثبت نام:1405/03/20", Text("lblRegDate"));
            Assert.Equal("کلاس:Elementary 2 ترم تابستان 1405", Text("lblClassNo"));
        }

        [Fact]
        public void AReceiptWithoutDiscountsShowsTheFeeAndTheDebt()
        {
            SignIn();
            OpenClassOptions(0);
            Click("btnFish");
            WaitForPage<FishPage>();

            WaitFor(() => Text("lblRegDate") != "تاریخ ثبت نام:", "the registration info");
            // Without discounts the fee appears on lblCost, and the original-fee, discount and
            // remainder labels are hidden.
            Assert.Equal("شهریه:6,000,000", Text("lblCost"));
            Assert.False(IsVisible("lblFirstCost") || IsVisible("lblDiscount1") || IsVisible("lblDiscountDesc"));
            Assert.False(IsVisible("lblDiscount2") || IsVisible("lblMustPay"));
            Assert.Equal("بدهی : 0", Text("lblRemaining"));
        }

        [Fact]
        public void ConfirmingAttendanceRecordsItAndClosesThePage()
        {
            SignIn();
            OpenClassOptions(1);
            Click("btnValidateSession");
            WaitForPage<ValidateSessionPage>();

            // Session 9 of ENG-501 is the API's session with id 71, not yet confirmed.
            WaitFor(() => Text("lblSessionNo") == "جلسه: 9", "the session");
            Assert.Equal("کلاس: ENG-501", Text("lblClassCode"));
            Assert.Equal("تاریخ: 1405/09/22 17:00", Text("lblSessionDate"));
            Click("btnValidate");

            // On success the page closes back to class options, and the API records the signed-in
            // student, id 1001, as the confirmer.
            WaitForPage<ClassOptionsPage>();
            Assert.True(Alerted("حضور در جلسه مورد نظر با موفقیت تایید شد"));
            Assert.Equal(1001, Api.Data.Sessions.Single(s => s.ClassSessionId == 71).ValidatedById);
        }

        [Fact]
        public void AConfirmedSessionCantBeConfirmedAgain()
        {
            SignIn();
            OpenClassOptions(0);
            Click("btnValidateSession");
            WaitForPage<ValidateSessionPage>();

            // The online class's session is already confirmed, so the page shows the earlier
            // confirmation and disables the confirm button.
            WaitFor(() => IsVisible("lblVerifiedBefore"), "the earlier confirmation");
            Assert.False(Find<Button>("btnValidate").IsEnabled);
        }

        [Fact]
        public void ARefusedConfirmationOrNoSessionIsShown()
        {
            SignIn();
            OpenClassOptions(1);
            Click("btnValidateSession");
            WaitForPage<ValidateSessionPage>();
            WaitFor(() => Text("lblSessionNo") == "جلسه: 9", "the session");

            // Marking the session as confirmed by another student, id 1002, makes the API refuse;
            // the app alerts and stays on the page.
            Api.Change(d => d.Sessions.Single(s => s.ClassSessionId == 71).ValidatedById = 1002);
            Click("btnValidate");
            WaitFor(() => Alerted("متاسفانه تایید انجام نشد"), "the refusal");
            Assert.IsType<ValidateSessionPage>(Shown);

            // With no sessions at all, reopening the page shows the no-session panel in place of
            // the confirm form.
            Api.Change(d => d.Sessions.Clear());
            Click("btnCancel");
            WaitForPage<ClassOptionsPage>();
            Click("btnValidateSession");
            WaitForPage<ValidateSessionPage>();
            WaitFor(() => IsVisible("stkNothing"), "the no-session text");
            Assert.False(IsVisible("stkValidate"));
        }
    }
}
