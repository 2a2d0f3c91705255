/*
 * UI tests for class registration, run through AppTest helpers against the test server's data.
 * Each test signs in, opens the registration menu and checks what the pages show. The tests cover
 * the rules screen, the suggested classes, a class's cost breakdown, a full class and the manual
 * search with its pickers. They also cover a student the server refuses and a student without
 * classes, whose registration buttons produce web-page requests instead of opening pages.
 */
using System.Linq;
using TorraTor.Models;
using TorraTor.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TorraTor.Tests
{
    public class RegistrationTests : AppTest
    {
        /// <summary>
        /// Gives the class codes bound to lstClasses in list order, so a whole list can be compared
        /// in one assertion.
        /// </summary>
        static string[] Listed() => Ui(() => Find<ListView>("lstClasses").ItemsSource.Cast<ListView_ClassInfo>().Select(c => c.ClassCode).ToArray());

        /// <summary>
        /// Gives the display values of the SimpleKeyValue items bound to the named picker, in
        /// order.
        /// </summary>
        static string[] Names(string picker) => Ui(() => Find<Picker>(picker).ItemsSource.Cast<SimpleKeyValue>().Select(kv => kv.value).ToArray());

        static void OpenRegistration()
        {
            // Needs the home page's class list to be filled, so it suits only students who have
            // classes; the classless test below opens the menu with its own steps.
            WaitFor(() => Find<ListView>("lstClasses").ItemsSource != null, "home's classes");
            OpenMenu("ثبت نام");
            WaitForPage<RegisterTypesPage>();
            Click("btnRegisterToClass");
            WaitForPage<RegisterPage>();
        }

        static RegisterClassDetailPage OpenSuggestedClass(int row)
        {
            // A tap on the given row of lstClasses opens that class's detail page.
            Ui(() => Find<ListView>("lstClasses").NotifyRowTapped(row, null));
            return WaitForPage<RegisterClassDetailPage>();
        }

        [Fact]
        public void RegistrationShowsTheRulesThenTheSuggestedClassesAndAClassWithItsRegistrationDiscount()
        {
            SignIn();
            OpenRegistration();
            // Before the rules are accepted only the first layout shows, and the message and
            // search layouts stay hidden.
            Assert.True(IsVisible("layoutFirst"));
            Assert.False(IsVisible("layoutMessage") || IsVisible("layoutSearch"));

            Click("btnAccept");
            WaitForPage<RegisterClassesPage>();
            Assert.Equal("کلاسهای پیشنهادی (3 کلاس) از شعبه شعبه مرکزی", Text("lblCount"));
            Assert.Equal(new[] { "ENG-601", "IEL-602", "ENG-603" }, Listed());
            Assert.True(IsVisible("layoutManualSearch"));

            OpenSuggestedClass(0);
            // For row 0, the 9,000,000 tuition less a 675,000 registration discount (7.5% of it)
            // leaves 8,325,000 to pay, and 9 of 15 places left keeps the pay button enabled.
            Assert.Equal("شهریه: 9,000,000 ریال", Text("lblCost"));
            Assert.Equal("تخفیف ثبت نام: 675,000 ریال", Text("lblDiscount"));
            Assert.Equal("مبلغ قابل پرداخت: 8,325,000 ریال", Text("lblMustPay"));
            Assert.Equal("ظرفیت باقی مانده: 9 از 15", Text("lblCapacity"));
            Assert.True(Find<Button>("btnPay").IsEnabled);
        }

        [Fact]
        public void ClassType39HasNoRegistrationDiscountAndAFullClassCantBePaid()
        {
            SignIn();
            OpenRegistration();
            Click("btnAccept");
            WaitForPage<RegisterClassesPage>();

            OpenSuggestedClass(1);
            // Row 1 shows one combined discount string instead of the separate discount labels:
            // 3,000,000 at 20% implies a 15,000,000 tuition, and 15,000,000 less 3,000,000 leaves
            // 12,000,000.
            Assert.Equal("تخفیف: 3,000,000 ریال معادل 20%\nبابت: جشنواره پاییز\nقابل پرداخت: 12,000,000 ریال", Text("lblDiscountStr"));
            Assert.False(IsVisible("lblDiscount") || IsVisible("lblMustPay"));
            Back();
            WaitForPage<RegisterClassesPage>();

            // Row 2 has 0 of 12 places left, so the pay button is both disabled and relabelled.
            OpenSuggestedClass(2);
            Assert.Equal("ظرفیت باقی مانده: 0 از 12", Text("lblCapacity"));
            Assert.False(Find<Button>("btnPay").IsEnabled);
            Assert.Equal("ظرفیت تکمیل شده", Find<Button>("btnPay").Text);
        }

        [Fact]
        public void ManualSearchFillsTheClassNamesFromThePickersAndFindsTheClasses()
        {
            SignIn();
            OpenRegistration();
            Click("btnAccept");
            WaitForPage<RegisterClassesPage>();
            Click("btnManualSearch");

            // The manual search goes back to RegisterPage with the search layout visible and the
            // sex and branch fields already filled.
            WaitFor(() => Shown is RegisterPage && IsVisible("layoutSearch"), "the manual search");
            Assert.Equal("دخترانه", Find<Entry>("txtStSex").Text);
            Assert.Equal("شعبه مرکزی", Ui(() => ((SimpleKeyValue)Find<Picker>("pkBranch").SelectedItem).value));
            // The class names arrive separately from the other picker values, so the test waits
            // for pkClassNo to get items before reading them.
            WaitFor(() => Find<Picker>("pkClassNo").ItemsSource != null, "the class names");
            Assert.Equal(new[] { "Elementary 3", "IELTS Preparation" }, Names("pkClassNo"));
            Click("btnSearch");
            WaitForPage<RegisterClassesPage>();
            // Search results use a different heading from the suggested list and hide the
            // manual-search layout; only two of the three suggested codes match here.
            Assert.Equal("کلاس مورد نظر خود را انتخاب کنید، تعداد 2", Text("lblCount"));
            Assert.Equal(new[] { "ENG-601", "ENG-603" }, Listed());
            Assert.False(IsVisible("layoutManualSearch"));
            Back();
            WaitForPage<RegisterPage>();

            // The second department has no class names, so the class picker is disabled with a
            // title saying there is nothing, and searching is disabled too.
            Ui(() => Find<Picker>("pkDepartment").SelectedIndex = 1);
            WaitFor(() => !Find<Picker>("pkClassNo").IsEnabled, "no class names");
            Assert.Equal("هیچ موردی وجود ندارد", Find<Picker>("pkClassNo").Title);
            Assert.False(Find<Button>("btnSearch").IsEnabled);

            Click("btnViewChart");
            WaitForPage<WebViewerPage>();
            // The chart button opens the web viewer on the server's Page/m/Chart address.
            Assert.Equal(Api.Url + "Page/m/Chart", Ui(() => ((UrlWebViewSource)Find<WebView>("WViewer").Source).Url));
        }

        [Fact]
        public void AStudentThatTheServerRefusesSeesOnlyTheReason()
        {
            // The server refuses st1002, so only the message layout shows, with the server's
            // reason in lblMessage.
            SignIn("st1002", "pass1002");
            OpenRegistration();

            Assert.True(IsVisible("layoutMessage"));
            Assert.Equal("به دلیل بدهی ترم قبل، ثبت نام در کلاس جدید امکان پذیر نیست", Text("lblMessage"));
            Assert.False(IsVisible("layoutFirst") || IsVisible("layoutSearch"));
        }

        [Fact]
        public void WithoutClassesTheRegistrationsOpenTheWebPagesSignedInWithTheHashedPassword()
        {
            SignIn("st1003", "pass1003");
            // This student has no classes, so the test waits on the classes-count label and not on
            // the class list that OpenRegistration waits for.
            WaitFor(() => Text("lblClassesCount") != null, "home's classes");
            OpenMenu("ثبت نام");
            WaitForPage<RegisterTypesPage>();

            // None of the three buttons is followed by a page wait: each one records a Browser
            // request, and the app stays on RegisterTypesPage.
            Click("btnRegisterToClass");
            Click("btnRegisterToExam");
            Click("btnRegisterToIELTSMock");
            WaitFor(() => Requests.Made.Count == 3, "the web pages");
            // Each request goes to Account/Auth with ru set to the matching Students page and a
            // varying rnd. It ends with the user code and a twenty-character hash in place of the
            // plain password.
            foreach (var (request, page) in Requests.Made.Zip(new[] { "RegisterToClass", "RegisterToExam", "RegisterToIELTSMock" }))
            {
                Assert.StartsWith($"Browser {Api.Url}Account/Auth?ru={Api.Url}Students/{page}.aspx&rnd=", request);
                Assert.EndsWith("&t=1&u=st1003&p=39B92394D5A87B9A3872", request);
            }
            Assert.IsType<RegisterTypesPage>(Shown);
        }
    }
}
