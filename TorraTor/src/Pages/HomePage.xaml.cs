using TorraTor.Codes;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using TorraTor.Services;

namespace TorraTor.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
	{
		private INotificationManager notificationManager;

		private int _unreadMsg;
		private int _newReceivedFile;

		private bool _isFirstAppearing = true;

		public HomePage()
		{
			InitializeComponent();

			notificationManager = DependencyService.Get<INotificationManager>();
			notificationManager.NotificationReceived += (sender, eventArgs) =>
			{
				Shell.Current.GoToAsync("//menu/messages");
			};

			Title = App._CurrentUser.FullName;
			if (!string.IsNullOrEmpty(App._CurrentUser.PicUrl))
				imgUser.Source = ImageSource.FromUri(new Uri(App._CurrentUser.PicUrl));
			lblStCode.Text = "کد دانشجویی : " + App._CurrentUser.Username;
		}

		protected override async void OnAppearing()
        {
			base.OnAppearing();

			if (App._studentClasses == null)
			{
				await ShowStudentClasses();
			}

			//نمایش لیست آزمونهای پیش رو
			var exams = await ApiServices.StudentRegisteredExams();
			if (exams==null || exams.Count==0)
            {
				lstExams.IsVisible = false;
            }
            else
            {
				lstExams.IsVisible = true;
				lstExams.HeightRequest = (exams.Count * 135) + 20;
				lstExams.ItemsSource = exams;
			}

			await ShowNotifications();

			return;
		}

		private async Task ShowStudentClasses()
		{
			App._studentClasses = await ApiServices.StudentClassesAsync2();
			lstClasses.ItemsSource = App._studentClasses;

			if (App._studentClasses == null)
			{
				lblClassesCount.Text = "شما در هیچ کلاسی ثبت نام نکرده اید";
			}
			else
			{
				lblClassesCount.Text = "تعداد کلاسها : " + App._studentClasses.Count().ToString();
			}
		}

		private async Task ShowNotifications()
		{
			//مجموع ایمیلهای دریافتی جدید
			var newReceivedFiles = 0;
			if (App._studentClasses != null)
			{
				foreach (var cl in App._studentClasses)
				{
					newReceivedFiles += cl.NewReceivedMails;
				}
			}

			if (newReceivedFiles == 0)
			{
				lblReceivedFiles.IsVisible = false;
				_newReceivedFile = 0;
			}
			else
			{
				lblReceivedFiles.IsVisible = true;
				lblReceivedFiles.Text = "شما " + newReceivedFiles.ToString() + " ایمیل دریافتی جدید دارید";
			}

			//پیامهای شخصی خوانده نشده
			var latestMessageId = await SecureStorage.GetAsync("latestMessageId");
			if (latestMessageId == null)
			{
				latestMessageId = "0";
				await SecureStorage.SetAsync("latestMessageId", latestMessageId);
			}

			var unreadMsg = await ApiServices.GetAppMessagesCountAsync(Convert.ToInt32(latestMessageId));
			if (unreadMsg == 0)
			{
				lblPersonalMessages.IsVisible = false;
				_unreadMsg = 0;
			}
			else
			{
				lblPersonalMessages.IsVisible = true;
				lblPersonalMessages.Text = "شما " + unreadMsg.ToString() + " پیام خوانده نشده دارید";
			}

			if (unreadMsg != _unreadMsg || newReceivedFiles != _newReceivedFile && _isFirstAppearing)
			{
				var title = "آموزشگاه نمونه";
				var message = $"شما {unreadMsg} پیام خوانده نشده و {newReceivedFiles} ایمیل دریافتی دارید";
				notificationManager.ScheduleNotification(title, message);

				_unreadMsg = unreadMsg;
				_newReceivedFile = newReceivedFiles;
				_isFirstAppearing = false;
			}
		}

		private void BtnOptions_Clicked(object sender, EventArgs e)
		{
			var btn = (Button)sender;
			var sId = btn.CommandParameter.ToString();
			Navigation.PushAsync(new ClassOptionsPage(Convert.ToInt32(sId)));
		}

		private async void RefreshV_Refreshing(object sender, EventArgs e)
		{
			await ShowStudentClasses();
			await ShowNotifications();
			RefreshV.IsRefreshing = false;
        }

		public async Task<bool> OpenBrowser(Uri uri)
		{
			return await Browser.OpenAsync(uri, new BrowserLaunchOptions
			{
				LaunchMode = BrowserLaunchMode.SystemPreferred,
				TitleMode = BrowserTitleMode.Hide,
				PreferredToolbarColor = Color.AliceBlue,
				PreferredControlColor = Color.Violet
			});
		}

		private async void BtnGotoOnlineClass_Clicked(object sender, EventArgs e)
		{
			var btn = (Button)sender;
			try
			{
				var url = new Uri(btn.CommandParameter.ToString().Trim());
				await OpenBrowser(url).ConfigureAwait(false);
			}
			catch (Exception)
			{
				await DisplayAlert("لینک نامعتبر", "لینک مربوط به کلاس آنلاین، صحیح نمیباشد", "تایید");
			}
		}

		private async void BtnDoExam_Clicked(object sender, EventArgs e)
        {
			var btn = (Button)sender;
			try
			{
				var sId = btn.CommandParameter.ToString();
				var url =new Uri("https://exam.school.example/Exam/" + sId);
				await OpenBrowser(url).ConfigureAwait(false);
			}
			catch (Exception)
			{
				await DisplayAlert("خطا", "بروز خطا در هنگام ورود به صفحه آزمون", "تایید");
			}
		}
	}
}
