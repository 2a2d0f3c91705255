/*
 * Shows the current user's received mails for one class, fetched from the API each time the page
 * appears or is pulled to refresh. ShowReceivedFiles is the shared path: it reloads
 * _receivedMails, converts dates, prefixes file URLs, binds the list and zeroes the class's
 * new-mail count. Delete reloads through the same path after the server confirms. The row buttons
 * read the tapped ImageButton's CommandParameter.
 */
using TorraTor.Models;
using TorraTor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace TorraTor.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReceivedFilesPage : ContentPage
	{
		/// <summary>
		/// Holds the last fetched list, which BtnShowBody searches by message ID.
		/// </summary>
		List<MailMessageViewModel> _receivedMails = null;
		int _ClassId = 0;

		public ReceivedFilesPage(int classId)
		{
			InitializeComponent();
			_ClassId = classId;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			activityind.IsVisible = true;
			await ShowReceivedFiles();
			activityind.IsVisible = false;
		}

		async Task ShowReceivedFiles()
		{
			_receivedMails = await ApiServices.GetStReceivedMails(App._CurrentUser.UserId, _ClassId);
            if (_receivedMails.Count == 0)
            {
				lblNothing.IsVisible = true;
				lstReceivedFiles.IsVisible = false;
            }
            else
            {
				lblNothing.IsVisible = false;
				lstReceivedFiles.IsVisible = true;

				foreach (var item in _receivedMails)
				{
					item.CreatedOnSh = PublicTools.MiladiToShamsiTime(item.CreatedOn);
					// Prefixed with the base API address so Launcher can open the file by its full
					// link.
					item.FileUrl = App._BaseApiUrl + item.FileUrl;
				}

				lstReceivedFiles.ItemsSource = _receivedMails;
				// Single throws unless exactly one class in App._studentClasses has this ID;
				// resetting its counter marks these mails as seen.
				ClassInfoViewModel info = App._studentClasses.Single(cls => cls.ClassID == _ClassId);
				info.NewReceivedMails = 0;
			}
		}

        private async void BtnPlay_Clicked(object sender, EventArgs e)
        {
			_ = await Launcher.TryOpenAsync(((ImageButton)sender).CommandParameter.ToString());
		}

        private async void BtnDelete_Clicked(object sender, EventArgs e)
        {
			// DisplayAlert with accept and cancel returns true only for accept, so the delete runs
			// only after confirmation.
			bool result = await DisplayAlert("حذف", "آیا از حذف این ایمیل اطمینان دارید؟", "بله", "خیر");
			if (result)
            {
				if (await ApiServices.DeleteStMailMessage(Convert.ToInt32(((ImageButton)sender).CommandParameter)))
                {
					await ShowReceivedFiles();
                }
                else
                {
					await DisplayAlert("خطا", "بروز خطا در هنگام حذف ایمیل", "تایید");
				}
			}
		}

        private async void RefreshV_Refreshing(object sender, EventArgs e)
        {
			await ShowReceivedFiles();
			// Stops the pull-to-refresh spinner once the reload ends.
			refreshV.IsRefreshing = false;
		}

        private void BtnShowBody_Clicked(object sender, EventArgs e)
        {
			int messageId = Convert.ToInt32(((ImageButton)sender).CommandParameter);
			MailMessageViewModel message = _receivedMails.Single(msg => msg.MailMessageId == messageId);
			Navigation.PushAsync(new TextViewerPage(message.Subject, "متن توضیحات:", message.Body));
        }

        private void BtnReply_Clicked(object sender, EventArgs e)
        {
			// Reply opens the send page for the same class.
			Navigation.PushAsync(new SendFilePage(_ClassId));
        }
    }
}
