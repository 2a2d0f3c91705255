/*
 * Runs a class registration page for the current student. Each constructor first asks the API
 * whether the student may register in a new class; a positive key shows the returned message and
 * stops setup. The search constructor fills the branch, term, department, period type and online
 * pickers, then builds the class number list from them. Any later picker change rebuilds that
 * list, and the search button opens RegisterClassesPage with the chosen keys. Student data is
 * shared through static fields on App.
 */
using TorraTor.Models;
using TorraTor.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorraTor.Pages
{
    public partial class RegisterPage : ContentPage
	{
		#region Members
		/// <summary>
		/// Set only by the constructors; BtnAccept_Clicked uses it to choose between showing the
		/// search form and opening RegisterClassesPage directly.
		/// </summary>
		bool _ManualSearchMode;
		/// <summary>
		/// Read once in the search constructor; when it is true and pkIsOnline is at index 1, the
		/// branch picker is disabled.
		/// </summary>
		bool _DisableBranchForOnlineClasses;
		#endregion

		#region Constructors

		public RegisterPage ()
		{
			InitializeComponent ();
			_ManualSearchMode = false;

			// Blocks the UI thread on Result; a key above zero shows its value as the message and
			// ends construction with layoutFirst still hidden.
			var CanRegInNewClass = Task.Run (async () => await ApiServices.GetStudentCanRegInNewClass (App._CurrentUser.UserId)).Result;

			if (CanRegInNewClass.key > 0) {
				layoutMessage.IsVisible = true;
				lblMessage.Text = CanRegInNewClass.value;
				return;
			}

			// Fetched only when App has no cached copy, so pages reuse the same student info.
			if (App._StudentExtraInfo == null) {
				App._StudentExtraInfo = Task.Run (async () => await ApiServices.GetStudentExtraInfo ()).Result;
			}
			layoutFirst.IsVisible = true;
		}

		public RegisterPage (bool ManualSearch)
		{
			InitializeComponent ();
			_ManualSearchMode = ManualSearch;

			var CanRegInNewClass = Task.Run (async () => await ApiServices.GetStudentCanRegInNewClass (App._CurrentUser.UserId)).Result;
			if (CanRegInNewClass.key > 0) {
				layoutMessage.IsVisible = true;
				lblMessage.Text = CanRegInNewClass.value;
				return;
			}

			// True opens the search form directly; false shows the first layout, whose accept
			// button leads onward.
			if (ManualSearch) {
				layoutFirst.IsVisible = false;
				layoutSearch.IsVisible = true;
			} else {
				layoutFirst.IsVisible = true;
				layoutSearch.IsVisible = false;
			}

			BindingContext = this;
			// Setting SelectedIndex below fires Picker_SelectedIndexChanged; IsBusy makes those
			// calls return, so the class list is built once, after every picker has a value.
			IsBusy = true;

			// True selects the first label and false the second.
			txtStSex.Text = (App._StudentExtraInfo.StudentSex ? "پسرانه" : "دخترانه");

			List<SimpleKeyValue> branches = Task.Run (async () => await ApiServices.GetBranchesSimpleInfoAsync ()).Result;
			pkBranch.ItemsSource = branches;
			pkBranch.ItemDisplayBinding = new Binding ("value");
			if (App._studentClasses != null) {
				// Takes the index from the first class's BranchID minus one, so the list order
				// must match IDs counted from 1; BranchID 3 selects index 2.
				pkBranch.SelectedIndex = App._studentClasses [0].BranchID - 1;
			} else {
				pkBranch.SelectedIndex = 0;
			}

			List<SimpleKeyValue> terms = Task.Run (async () => await ApiServices.GetTermsSimpleInfoAsync ()).Result;
			pkTerm.ItemsSource = terms;
			pkTerm.ItemDisplayBinding = new Binding ("value");
			pkTerm.SelectedIndex = 0;

			List<SimpleKeyValue> departments = Task.Run (async () => await ApiServices.GetDepartmentsSimpleInfoAsync ()).Result;
			pkDepartment.ItemsSource = departments;
			pkDepartment.ItemDisplayBinding = new Binding ("value");
			pkDepartment.SelectedIndex = 0;

			List<SimpleKeyValue> periodTypes = ApiServices.GetPeriodTypesSimpleInfo ();
			pkPeriodType.ItemsSource = periodTypes;
			pkPeriodType.ItemDisplayBinding = new Binding ("value");
			pkPeriodType.SelectedIndex = 0;

			pkIsOnline.SelectedIndex = 0;

			_DisableBranchForOnlineClasses = Task.Run (async () => await ApiServices.DisableBranchForOnlineClasses ()).Result;

			IsBusy = false;
			// With IsBusy cleared, this single call builds the class number list from the final
			// picker values.
			CreateClassNoItems ();
		}
		#endregion

		#region Methods
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
		}

		/// <summary>
		/// Callers do not await this async void method, so the picker can be filled after the
		/// caller returns.
		/// </summary>
		async void CreateClassNoItems ()
		{
			if (IsBusy) {
				return;
			}

			int Sex = App._StudentExtraInfo.StudentSex ? 1 : 0;

			// Index 1 of pkIsOnline encodes as 1; every other index encodes as 0.
			int OnlineInfo = pkIsOnline.SelectedIndex == 1 ? 1 : 0;

			var Branch = (SimpleKeyValue)pkBranch.SelectedItem;
			int BranchId = Branch.key;

			var term = (SimpleKeyValue)pkTerm.SelectedItem;
			int TermId = term.key;

			var department = (SimpleKeyValue)pkDepartment.SelectedItem;
			int DepartmentId = department.key;

			var pt = (SimpleKeyValue)pkPeriodType.SelectedItem;
			int PeriodTypeId = pt.key;

			// All six filters go to the API, and its result replaces the class number picker's
			// items.
			List<SimpleKeyValue> classNoItems = await ApiServices.GetClassNoSimpleInfoConAsync (Sex, OnlineInfo, BranchId, TermId, DepartmentId, PeriodTypeId);


			// An empty result disables the picker and the search button, so a search cannot start
			// without a class number.
			if (classNoItems.Count == 0) {
				pkClassNo.IsEnabled = false;
				pkClassNo.Title = "هیچ موردی وجود ندارد";
				btnSearch.IsEnabled = false;
			} else {
				pkClassNo.IsEnabled = true;
				pkClassNo.Title = "";
				btnSearch.IsEnabled = true;
				pkClassNo.ItemsSource = classNoItems;
				pkClassNo.ItemDisplayBinding = new Binding ("value");
				pkClassNo.SelectedIndex = 0;
			}

		}
		#endregion

		#region Events
		void Picker_SelectedIndexChanged (object sender, EventArgs e)
		{
			if (IsBusy) {
				return;
			}

			// Re-evaluated on every picker change, so choosing a non-online option enables the
			// branch picker again.
			if (pkIsOnline.SelectedIndex == 1 && _DisableBranchForOnlineClasses) {
				pkBranch.IsEnabled = false;
			} else {
				pkBranch.IsEnabled = true;
			}

			CreateClassNoItems ();
		}

		void BtnSearch_Clicked (object sender, EventArgs e)
		{
			// Reads the same five filter values as CreateClassNoItems, adds the chosen class
			// number, and passes all of them to RegisterClassesPage.
			int Sex = App._StudentExtraInfo.StudentSex ? 1 : 0;

			int OnlineInfo = pkIsOnline.SelectedIndex == 1 ? 1 : 0;

			var Branch = (SimpleKeyValue)pkBranch.SelectedItem;
			int BranchId = Branch.key;

			var term = (SimpleKeyValue)pkTerm.SelectedItem;
			int TermId = term.key;

			var department = (SimpleKeyValue)pkDepartment.SelectedItem;
			int DepartmentId = department.key;

			var pt = (SimpleKeyValue)pkPeriodType.SelectedItem;
			int PeriodTypeId = pt.key;

			var cn = (SimpleKeyValue)pkClassNo.SelectedItem;
			int ClassNo = cn.key;

			Navigation.PushAsync (new RegisterClassesPage (Sex, OnlineInfo, BranchId, TermId, DepartmentId, PeriodTypeId, ClassNo));
		}

		void BtnViewChart_Clicked (object sender, EventArgs e)
		{
			// The address is the base API URL joined with a fixed relative path.
			Navigation.PushAsync (new WebViewerPage (App._BaseApiUrl + "Page/m/Chart", "چارت آموزشی"));
		}

		void BtnAccept_Clicked (object sender, EventArgs e)
		{
			if (_ManualSearchMode) {
				layoutFirst.IsVisible = false;
				layoutSearch.IsVisible = true;
			} else {
				int Sex = App._StudentExtraInfo.StudentSex ? 1 : 0;
				// Passes the user ID and the first stored class ID in the first filter positions,
				// with zeros for the rest; _studentClasses must hold at least one entry.
				Navigation.PushAsync (new RegisterClassesPage (Sex, App._CurrentUser.UserId, App._studentClasses [0].ClassID, 0, 0, 0, 0));
			}
		}
		#endregion
	}
}
