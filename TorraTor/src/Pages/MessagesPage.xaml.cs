/*
 * Fetches app messages from the API service and rebuilds the page's stack layout with one styled
 * card per message, showing title, text, sender and date. In message text, each run starting with
 * "http" is turned into a link span. Loading runs each time the page appears and again on
 * pull-to-refresh. After a load with at least one message, the first message's id is saved in
 * secure storage.
 */
using TorraTor.Models;
using TorraTor.Services;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MessagesPage : ContentPage
	{
		

		/// <summary>
		/// Replaced on every load; its first entry supplies the id that gets saved.
		/// </summary>
		List<AppMessageViewModel> msgList;
		public MessagesPage()
		{
			InitializeComponent();
		}

		protected async override void OnAppearing()
		{
			base.OnAppearing();
			await ShowMessages();
		}

		private async Task ShowMessages()
		{
			msgList = await ApiServices.GetAppMessagesAsync();
			// Clears the old cards so a reload replaces them instead of adding duplicates.
			stkMessages.Children.Clear();
			for (int i = 0; i < msgList.Count; i++)
			{
				StackLayout card = new StackLayout();
				 Frame frame = new Frame()
				{
					Margin = new Thickness(0, 3),
					Padding = new Thickness(10),
					BackgroundColor=Color.FromHex("d1ecf1"),
					BorderColor = Color.FromHex("bee5eb"),
					HasShadow = true,
					CornerRadius=4
				};
				card.Children.Add(frame);
				StackLayout content = new StackLayout()
				{
					Orientation=StackOrientation.Vertical
				};
				frame.Content = content;
				Label lblTitle = new Label()
				{
					Text = msgList[i].MessageTitle,
					TextColor=Color.FromHex("0c5460")
				};
				Label lblText = new Label(){ TextColor=Color.FromHex("383d41") };
				// A space goes before each line break and at the end, so a link that ends a line
				// or the text still stops at a space.
				msgList[i].MessageText = msgList[i].MessageText.Replace("\r\n", " \r\n") + " ";
				if (msgList[i].MessageText.Contains("http"))
				{
					FormattedString fs = new FormattedString();
					lblText.FormattedText = fs;
					int index = 0;
					int textLength = msgList[i].MessageText.Length;
					int indexOf = msgList[i].MessageText.IndexOf("http", index);
					while (indexOf >= 0)
					{
						Span span = new Span()
						{
							Text = msgList[i].MessageText.Substring(index, indexOf - index)
						};
						fs.Spans.Add(span);
						// The link runs from "http" up to the next space, or to the end if none is
						// found.
						int endIndex = msgList[i].MessageText.IndexOf(" ", indexOf);
						if (endIndex == -1)
						{
							endIndex = textLength;
						}
						string url = msgList[i].MessageText.Substring(indexOf, endIndex - indexOf);
						HyperlinkSpan hs = new HyperlinkSpan()
						{
							Text = url,
							Url = url
						};
						fs.Spans.Add(hs);

						// Skips the space after the link, so that space is not shown.
						index = endIndex + 1;
						indexOf = msgList[i].MessageText.IndexOf("http", index);
					}
					// Adds any text left after the last link as a plain span.
					if (index < textLength)
					{
						Span span = new Span()
						{
							Text = msgList[i].MessageText.Substring(index, textLength - index)
						};
						fs.Spans.Add(span);
					}
				}
				else
				{
					lblText.Text = msgList[i].MessageText;
				}

				content.Children.Add(lblTitle);
				content.Children.Add(lblText);

				StackLayout footer = new StackLayout()
				{
					Orientation = StackOrientation.Horizontal
				};
				Label lblSender = new Label()
				{
					Text = msgList[i].SenderName,
					StyleId="text-smallmuted",
					FontSize=12,
					HorizontalOptions=LayoutOptions.StartAndExpand
				};
				Label lblDate = new Label()
				{
					Text = msgList[i].CreatedOnSh,
					StyleId="text-smallmuted",
					FontSize=12,
					FlowDirection=FlowDirection.RightToLeft,
					HorizontalTextAlignment=TextAlignment.Start
				};
				footer.Children.Add(lblSender);
				footer.Children.Add(lblDate);
				content.Children.Add(footer);
				stkMessages.Children.Add(card);
			}

			if (msgList.Count > 0)
			{
				await SecureStorage.SetAsync("latestMessageId", msgList[0].AppMessageID.ToString());
			}
		}

		async void RefreshV_Refreshing(System.Object sender, System.EventArgs e)
		{
			await ShowMessages();
			// Clears the refresh indicator once the reload has finished.
			RefreshV.IsRefreshing = false;
		}
	}
}
