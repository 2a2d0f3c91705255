/*
 * Shows one student's grades for the class whose id is passed to the constructor. Each time the
 * page appears, OnAppearing finds that class in App._studentClasses and fills the header labels
 * from it and from App._CurrentUser. It then awaits the main grades and builds their grid rows,
 * followed by a separator and a totals row. Only when main grades exist does it await the sundry
 * grades and fill a second grid. Each grid is cleared with ClearDataRows before new rows go in, so
 * returning to the page does not stack old rows.
 */
using TorraTor.Models;
using TorraTor.Services;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradesPage : ContentPage
    {
        /// <summary>
        /// Set once by the constructor; it selects the class in IsCurrentClass and is the key for
        /// both grade requests.
        /// </summary>
        private int _ClassId;

        public GradesPage(int classId)
        {
            InitializeComponent();
            _ClassId = classId;
        }

        /// <summary>
        /// Predicate for the Single lookup in OnAppearing.
        /// </summary>
        bool IsCurrentClass(ClassInfoViewModel cls)
        {
            if (cls.ClassID == _ClassId)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Removes the rows of an earlier appearance, keeping the header and the line in rows 0 and 1.
        /// </summary>
        void ClearDataRows(Grid grid)
        {
            // ToList takes a copy first, because removing children while enumerating the live
            // collection would throw.
            foreach (var child in grid.Children.Where(c => Grid.GetRow(c) > 1).ToList())
                grid.Children.Remove(child);
        }

        /// <summary>
        /// Each call reloads the grades and replaces the rows of the earlier appearance.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Single throws if no class, or more than one, has this id.
            var data = App._studentClasses.Single(IsCurrentClass);

            lblStName.Text = "نام دانشجو:" + App._CurrentUser.FullName;
            lblClassCode.Text = "شناسه:" + data.ClassCode;
            lblClassType.Text = "کلاس:" + data.ClassType;
            lblStartDate.Text = "تاریخ شروع:" + data.StartDate;
            lblStCode.Text = "کد دانشجو:" + App._CurrentUser.Username;
            lblTerm.Text = "ترم:" + data.TermNo;
            lblBranch.Text = "شعبه:" + data.BranchTitle;
            lblTeacherName.Text = "استاد:" + data.TeacherName;
            var mainGrades = await ApiServices.MainGradesAsync(_ClassId);
            // With no main grades, both grids are hidden and the sundry label shows a message
            // instead. Sundry grades are not requested in that case.
            if (mainGrades.Count == 0)
            {
                grdMainGrades.IsVisible = false;
                grdSundryGrades.IsVisible = false;
                lblSundryGrades.IsVisible = true;
                lblSundryGrades.Text = "هیچ نمره ای برای این کلاس ثبت نشده است.";
            }
            else
            {
                grdMainGrades.IsVisible = true;
                ClearDataRows(grdMainGrades);

                // Rows 0 and 1 are kept by ClearDataRows, and i is incremented before each use, so
                // data starts at row 2; for three grades, rows 2 to 4 hold data, row 5 the
                // separator and row 6 the totals.
                int i = 1;
                decimal totalScore = 0;
                decimal totalMaxScore = 0;

                foreach (var item in mainGrades)
                {
                    i++;
                    grdMainGrades.Children.Add(new Label { Text = item.ActionName, HorizontalOptions = LayoutOptions.Start, FontFamily = "Arial" }, 0, i);
                    grdMainGrades.Children.Add(new Label { Text = item.Score.ToString("0.00"), HorizontalOptions = LayoutOptions.Center, FontFamily = "Arial" }, 1, i);
                    grdMainGrades.Children.Add(new Label { Text = item.MaxScore.ToString(), HorizontalOptions = LayoutOptions.Center, FontFamily = "Arial" }, 2, i);
                    // Totals cover only the main grades; sundry grades get no totals row.
                    totalScore = totalScore + item.Score;
                    totalMaxScore = totalMaxScore + item.MaxScore;
                }
                i++;
                BoxView separator = new BoxView { VerticalOptions = LayoutOptions.Center, HeightRequest = 1, Color = Color.Black };
                grdMainGrades.Children.Add(separator, 0, i);
                // The separator spans all three columns so it runs under the name, score and
                // maximum.
                Grid.SetColumnSpan(separator, 3);

                i++;
                grdMainGrades.Children.Add(new Label { Text = "Total :", HorizontalOptions = LayoutOptions.Start, FontFamily = "Arial", FontAttributes = FontAttributes.Bold }, 0, i);
                grdMainGrades.Children.Add(new Label { Text = totalScore.ToString("0.00"), HorizontalOptions = LayoutOptions.Center, FontFamily = "Arial", FontAttributes = FontAttributes.Bold }, 1, i);
                grdMainGrades.Children.Add(new Label { Text = totalMaxScore.ToString(), HorizontalOptions = LayoutOptions.Center, FontFamily = "Arial", FontAttributes = FontAttributes.Bold }, 2, i);

                // Requested only after the main grid is built, so main grades are already visible
                // while this call is awaited.
                var sundryGrades = await ApiServices.SundryGradesAsync(_ClassId);
                if (sundryGrades.Count == 0)
                {
                    lblSundryGrades.IsVisible = false;
                    grdSundryGrades.IsVisible = false;
                }
                else
                {
                    lblSundryGrades.IsVisible = true;
                    grdSundryGrades.IsVisible = true;
                    ClearDataRows(grdSundryGrades);
                    // Reset so the sundry rows also start at row 2, below the two header rows that
                    // ClearDataRows keeps.
                    i = 1;
                    foreach (var item in sundryGrades)
                    {
                        i++;
                        grdSundryGrades.Children.Add(new Label { Text = item.ActionName, HorizontalOptions = LayoutOptions.Start, FontFamily = "Arial" }, 0, i);
                        grdSundryGrades.Children.Add(new Label { Text = item.Score.ToString("0.00"), HorizontalOptions = LayoutOptions.Center, FontFamily = "Arial" }, 1, i);
                        grdSundryGrades.Children.Add(new Label { Text = item.MaxScore.ToString(), HorizontalOptions = LayoutOptions.Center, FontFamily = "Arial" }, 2, i);
                    }
                }
            }

        }
    }
}
