/*
 * Shows a student's registration and payment summary for one class. The constructor stores the
 * class id, and each time the page appears it looks up that class in App._studentClasses and fills
 * the header labels from the class and App._CurrentUser. It then awaits ApiServices.StRegisterInfo
 * for the registration figures. The fee section branches on whether FirstCost exceeds Cost,
 * showing or hiding the discount labels, and both branches work out the debt the same way.
 */
using System.Linq;

using Xamarin.Forms.Xaml;

using TorraTor.Services;

namespace TorraTor.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FishPage
	{
        /// <summary>
        /// Set once in the constructor and read on every OnAppearing, so each time the page
        /// reappears it reloads the same class.
        /// </summary>
        int _ClassId;
		public FishPage(int classId)
		{
			InitializeComponent();
            _ClassId = classId;
		}

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Single throws unless exactly one class in App._studentClasses has this id.
            var classInfo = App._studentClasses.Single(cls => cls.ClassID == _ClassId);

            lblStName.Text = "نام دانشجو:" + App._CurrentUser.FullName;
            lblBranch.Text = "شعبه:" + classInfo.BranchTitle;
            lblStCode.Text = "کد:" + App._CurrentUser.Username;
            lblClassCode.Text = "شناسه:" + classInfo.ClassCode;
            lblClassNo.Text = "کلاس:" + classInfo.ClassNo + " ترم " + classInfo.TermNo;
            lblTeacherName.Text = "استاد:" + classInfo.TeacherName;
            lblClassType.Text = "دوره:" + classInfo.ClassType;
            lblPeriodType.Text = "نحوه برگزاری:" + classInfo.ClassPeriodType;
            lblStartDate.Text = "تاریخ شروع:" + classInfo.StartDate;
            lblDaysTimes.Text = "روزهای برگزاری:" + classInfo.ClassDaysTimes;

            // Header labels are set before this await, so they can show before the fee labels are
            // filled. Because OnAppearing is async void, an exception here is not returned to the
            // caller.
            var regInfo = await ApiServices.StRegisterInfo(_ClassId);
        
            if (classInfo.FirstCost > classInfo.Cost)
            {
                lblFirstCost.Text = "شهریه:" + classInfo.FirstCost.ToString("###,##0");
                var d1Amount = classInfo.FirstCost - classInfo.Cost;
                // The decimal cast keeps the division fractional. For example, FirstCost 1,000,000
                // and Cost 800,000 give d1Amount 200,000 and d1Percent 20.
                var d1Percent =  ((decimal)d1Amount / classInfo.FirstCost) * 100;

                lblDiscount1.Text = "تخفیف:" + d1Amount.ToString("###,##0") +  " (" + d1Percent.ToString("#0.##") + "%)";
                lblDiscountDesc.Text = "علت تخفیف:" + classInfo.DiscountDesc;
                lblCost.Text = "قابل پرداخت:" + classInfo.Cost.ToString("###,##0");
                
                lblDiscountDesc.IsVisible = true;
            	lblDiscount1.IsVisible = true;
                lblFirstCost.IsVisible = true;

                // Only a positive registration discount shows lblDiscount2 and lblMustPay.
                // Otherwise they are hidden, so text from an earlier appearance does not remain
                // visible.
                if (regInfo.Discount > 0)
                {
                    lblDiscount2.Text = "تخفیف ثبت نام:" + regInfo.Discount.ToString("###,##0");
                    lblMustPay.Text =  "مانده:" + (classInfo.Cost - regInfo.Discount).ToString("###,##0");
                    lblDiscount2.IsVisible = lblMustPay.IsVisible = true;
                }
                else
                {
                    lblDiscount2.IsVisible = false;
                    lblMustPay.IsVisible = false;
                }
                lblSumPaid.Text = "کل پرداختی:" + regInfo.SumPaid.ToString("###,##0");
                // Debt is Cost minus the registration discount minus payments. For example,
                // 800,000 − 50,000 − 500,000 = 250,000. If payments exceed the net cost, the
                // result is negative.
                lblRemaining.Text = "بدهی : " + (classInfo.Cost - regInfo.Discount - regInfo.SumPaid).ToString("###,##0"); 
                lblMustPayDate.Text = "مهلت پرداخت:" + regInfo.MustPayDate;
            }
            else
            {
                lblFirstCost.IsVisible = false;
                lblDiscount1.IsVisible = false;
                lblDiscountDesc.IsVisible = false;
                // With no class-level discount, Cost is shown under the same prefix that
                // lblFirstCost uses in the other branch.
                lblCost.Text = "شهریه:" + classInfo.Cost.ToString("###,##0");
                

                if (regInfo.Discount > 0)
                {
                    lblDiscount2.Text = "تخفیف ثبت نام:" + regInfo.Discount.ToString("###,##0");
                    lblMustPay.Text = "قابل پرداخت:" + (classInfo.Cost - regInfo.Discount).ToString("###,##0");
                    lblDiscount2.IsVisible = lblMustPay.IsVisible = true;
                }
                else
                {
                    lblDiscount2.IsVisible = false;
                    lblMustPay.IsVisible = false;
                }
                lblSumPaid.Text = "کل پرداختی:" + regInfo.SumPaid.ToString("###,##0");
                lblRemaining.Text = "بدهی : " + (classInfo.Cost - regInfo.Discount - regInfo.SumPaid).ToString("###,##0");
                lblMustPayDate.Text = "مهلت پرداخت:" + regInfo.MustPayDate;
        
            }
            // These two labels do not depend on the discount case, so they are set once, after
            // both branches.
            lblNote.Text = "یادداشت:" + regInfo.PrintNote;
            lblRegDate.Text = "تاریخ ثبت نام:" + regInfo.RegDate;
        }
	}
}
