/*
 * Shows one class picked from a list, works out any registration discount and the seats left, and
 * lets the user register in the system browser. The constructor fills the labels from the passed
 * record, then waits on two API calls before the page can appear. The pay handler builds a
 * registration URL from the current user id and the stored class id, opens it, then ends the
 * process.
 */
using TorraTor.Models;
using TorraTor.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterClassDetailPage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and reused by both the capacity lookup and the pay URL.
        /// </summary>
        int _ClassId;
        public RegisterClassDetailPage(ListView_ClassInfo selectedClass)
        {
            InitializeComponent();

            _ClassId = selectedClass.ClassID;
            lblClassNo.Text = "نام کلاس: " + selectedClass.ClassNo;
            lblClassCode.Text = "شناسه: " + selectedClass.ClassCode;
            lblTermNo.Text = "ترم: " + selectedClass.TermNo;
            lblBranchTitle.Text = "شعبه: " + selectedClass.BranchTitle;
            lblBranchTitle.IsVisible = !selectedClass.IsOnline;
            lblTeacherName.Text = "نام استاد: " + selectedClass.TeacherName;
            lblClassType.Text = $"نوع کلاس: {selectedClass.ClassType}";
            lblClassPeriodType.Text = $"زمانبندی: {selectedClass.ClassPeriodType}";
            lblBoysGirls.Text = $"جنسیت: {(selectedClass.BoysGirls ? "پسرانه" : "دخترانه")}";
            lblStartDate.Text = "تاریخ شروع: " + selectedClass.StartDate;
            lblClassDaysTimes.Text = "روزهای: " + selectedClass.ClassDaysTimes;
            lblIsOnline.Text = "نوع برگزاری: " + (selectedClass.IsOnline ? "آنلاین" : "حضوری");
            lblCost.Text = "شهریه: " + string.Format("{0:###,##0}", selectedClass.Cost) + " ریال";
            lblDiscountStr.Text = selectedClass.DiscountStr;
            double discountPercent = Task.Run(async () => await ApiServices.RegDiscountPercent()).Result;
            // Class type 39 gets no discount; otherwise cost times percent is rounded to an int,
            // then integer-divided by 100, e.g. cost 1,000,000 at 10 percent gives 100,000.
            int discount = selectedClass.ClassTypeID == 39 ? 0 : Convert.ToInt32(selectedClass.Cost * discountPercent) / 100;
            int mustPay = selectedClass.Cost - discount;
            // With no discount, both the discount and amount-to-pay labels are hidden, leaving
            // only the cost.
            if (discount > 0)
            {
                lblDiscount.Text = "تخفیف ثبت نام: " + string.Format("{0:###,##0}", discount) + " ریال";
                lblMustPay.Text = "مبلغ قابل پرداخت: " + string.Format("{0:###,##0}", mustPay) + " ریال";
            }
            else { lblDiscount.IsVisible = false; lblMustPay.IsVisible = false; }

            List<int> capacities = Task.Run(async () => await ApiServices.GetClassCapacityAsync(_ClassId)).Result;
            // The first element is treated as total capacity and the second is subtracted from it
            // as seats taken.
            int remained = (capacities[0] - capacities[1]);
            // An overbooked class shows 0 remaining rather than a negative count.
            lblCapacity.Text = "ظرفیت باقی مانده: " + (remained < 0 ? 0 : remained) + " از " + capacities[0];
            // The pay button is disabled when no seats remain, so registration cannot start.
            if (remained <= 0) { btnPay.IsEnabled = false; btnPay.Text = "ظرفیت تکمیل شده"; }
        }

        public async Task<bool> OpenBrowser(Uri uri)
        {
            return await Browser.OpenAsync(uri, new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Hide,
                PreferredControlColor = Color.Violet,
                PreferredToolbarColor = Color.AliceBlue

            });
        }
        private async void BtnPay_Clicked(object sender, EventArgs e)
        {
            await OpenBrowser(new Uri(App._BaseApiUrl + $"Students/MobileRegister.aspx?SID={App._CurrentUser.UserId}&CID={_ClassId}")).ConfigureAwait(false);
            // The process is ended once the browser open call returns.
            Process.GetCurrentProcess().Kill();
        }
    }
}
