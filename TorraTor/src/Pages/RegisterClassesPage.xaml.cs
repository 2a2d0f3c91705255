/*
 * Fetches classes matching the given filters from ApiServices, lists them, and opens a detail page
 * for the tapped class. The constructor waits for the fetch before the page appears, then words
 * the count label by whether ClassNoId is zero. The manual search button opens a new RegisterPage
 * and removes this page and the one below it.
 */
using TorraTor.Models;
using TorraTor.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterClassesPage : ContentPage
    {
        public RegisterClassesPage(int BoysGirls, int IsOnline, int BranchId, int TermId, int DepartmentId, int ClassPeriodTypeId, int ClassNoId)
        {
            InitializeComponent();

            // Result blocks the constructor until the fetch finishes, and a failure surfaces as an
            // AggregateException.
            var classes = Task.Run(async () => await ApiServices.GetClassInfoConAsync(BoysGirls, IsOnline, BranchId, TermId, DepartmentId, ClassPeriodTypeId, ClassNoId)).Result;

            lstClasses.ItemsSource = classes;

            // When ClassNoId is zero, the label reads the branch title from
            // App._studentClasses[0], so that list must not be empty.
            if (ClassNoId == 0)
            {
                if (classes.Count() == 0)
                    lblCount.Text = "بر اساس چارت آموزشی و مقررات ثبت نام کلاس مناسب شما در شعبه " + App._studentClasses[0].BranchTitle + " یافت نشد";
                else
                    lblCount.Text = "کلاسهای پیشنهادی (" + classes.Count() + " کلاس) از شعبه " + App._studentClasses[0].BranchTitle;

                layoutManualSearch.IsVisible = true;
            }
            else
            {
                if (classes.Count() == 0)
                    lblCount.Text = "هیچ کلاسی یافت نشد";
                else
                    lblCount.Text = "کلاس مورد نظر خود را انتخاب کنید، تعداد " + classes.Count();
            }
        }

        private void LstClasses_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Navigation.PushAsync(new RegisterClassDetailPage(e.Item as ListView_ClassInfo));
        }

        private async void BtnManualSearch_Clicked(object sender, EventArgs e)
        {
            // The manual search takes the place of this page and of the RegisterPage below it, so it
            // lands on the earlier stack. It is pushed first: a page popped off the stack can't push.
            await Navigation.PushAsync(new RegisterPage(true));
            // After the push the stack ends with the old RegisterPage, this page and the new page,
            // so Count - 3 points at the old RegisterPage; with [A, RegisterPage, this, new],
            // index 1 is removed.
            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 3]);
            Navigation.RemovePage(this);
        }
    }
}
