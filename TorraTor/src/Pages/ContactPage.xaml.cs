/*
 * Builds a contact page in the constructor from branch records fetched through the API service.
 * Each branch appears as a header frame, followed by one grid row per phone entry. A row shows an
 * icon chosen by phone type, a title, the phone text and, for types 1 and 4, a button whose
 * CommandParameter carries the number. The click handlers read that parameter back and pass it to
 * the device dialer or SMS composer, while the locate button carries a Location to the map app.
 * When one of these device features fails, the user sees an alert dialog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using TorraTor.Models;
using TorraTor.Services;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPage : ContentPage
    {
        /// <summary>
        /// Branch records that feed the grid; the constructor fills this field with the fetch
        /// result while it is still null.
        /// </summary>
        public List<BranchesViewModel> branchesInfo;
        public ContactPage()
        {
            InitializeComponent();

            if (branchesInfo == null)
            {
                // Runs the async fetch on the thread pool and reads Result, so the constructor
                // waits for the whole list before it builds any row.
                var ApiTask = Task.Run(async () => {
                    return await ApiServices.GetBranchesInfoAsync();
                });
                branchesInfo = ApiTask.Result;
            }

            grdContacts.RowSpacing = 15;
            // Index of the last grid row used; it starts at -1 so the first branch header lands in
            // row 0. For a first branch with two phones, the header takes row 0, the phones take
            // rows 1 and 2, and the next branch header goes in row 3.
            int I = -1;
            foreach (var row in branchesInfo)
            {

                // Puts the address and the locate button side by side; the button's
                // CommandParameter holds the branch coordinates, which BtnMapGo_Clicked reads
                // back.
                StackLayout slocAndAddress = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new Label()
                        {
                            Text = row.BranchAddress,
                            HorizontalOptions = LayoutOptions.Start,
                            Style = (Style)App.Current.Resources["text-smallmuted"]
                        },
                        new Button()
                        {
                            Text = "مکان یابی",
                            HeightRequest = 35,
                            Padding = 0,
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            TextColor = Color.White,
                            BackgroundColor = Color.FromHex("007bff"),
                            CommandParameter = new Location((double)row.LocationLatitude, (double)row.LocationLongitude)
                        }
                    }
                };
                ((Button)slocAndAddress.Children[1]).Clicked += BtnMapGo_Clicked;
                StackLayout sname = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        new Label()
                        {
                            Text = row.BranchTitle,
                            Style = (Style)App.Current.Resources["text-info"],
                        },
                        slocAndAddress
                    }
                };
                // Wraps the title and address stack in a bordered, tinted box that serves as the
                // branch header.
                Frame branchInfo = new Frame()
                {
                    BorderColor = Color.FromHex("b8daff"),
                    BackgroundColor = Color.FromHex("cce5ff"),
                    Padding = 10,
                    CornerRadius = 4,
                    Content = sname
                };
                I += 1;
                grdContacts.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Left 0 and right 4 are exclusive bounds, so the header spans columns 0 through 3
                // of row I.
                grdContacts.Children.Add(branchInfo, 0, 4, I, I + 1);
                // Each phone entry adds its own auto-height row even when its type is none of 1 to
                // 4; in that case the row holds only the title label in column 1.
                foreach (var infoRow in row.BranchPhones)
                {
                    I += 1;
                    grdContacts.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // Adds the icon label in column 0; on Android the font is named by file name
                    // plus family name, on other platforms by family name alone. Types outside 1
                    // to 4 get no icon.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        if (infoRow.PhoneType == 1)
                        {
                            grdContacts.Children.Add(new Label { Text = "\uf87b", FontSize = 22, FontFamily = "FontAwesome5Solid.otf#Font Awesome 5 Free Solid" }, 0, I);
                        }
                        else if (infoRow.PhoneType == 2)
                        {
                            grdContacts.Children.Add(new Label { Text = "\uf1ac", FontSize = 22, FontFamily = "FontAwesome5Solid.otf#Font Awesome 5 Free Solid" }, 0, I);
                        }
                        else if (infoRow.PhoneType == 3)
                        {
                            grdContacts.Children.Add(new Label { Text = "\uf199", FontSize = 22, FontFamily = "FontAwesome5Solid.otf#Font Awesome 5 Free Solid" }, 0, I);
                        }
                        else if (infoRow.PhoneType == 4)
                        {
                            grdContacts.Children.Add(new Label { Text = "\uf27a", FontSize = 22, FontFamily = "FontAwesome5Solid.otf#Font Awesome 5 Free Solid" }, 0, I);
                        }
                    }
                    else
                    {
                        if (infoRow.PhoneType == 1)
                        {
                            grdContacts.Children.Add(new Label { Text = "\uf87b", FontSize = 22, FontFamily = "FontAwesome5Solid" }, 0, I);
                        }
                        else if (infoRow.PhoneType == 2)
                        {
                            grdContacts.Children.Add(new Label { Text = "\uf1ac", FontSize = 22, FontFamily = "FontAwesome5Solid" }, 0, I);
                        }
                        else if (infoRow.PhoneType == 3)
                        {
                            grdContacts.Children.Add(new Label { Text = "\uf199", FontSize = 22, FontFamily = "FontAwesome5Solid" }, 0, I);
                        }
                        else if (infoRow.PhoneType == 4)
                        {
                            grdContacts.Children.Add(new Label { Text = "\uf27a", FontSize = 22, FontFamily = "FontAwesome5Solid" }, 0, I);
                        }
                    }
                    grdContacts.Children.Add(new Label { Text = infoRow.PhoneTitle }, 1, I);
                    // Column 2 holds the phone text; types 1 and 4 also put an action button in
                    // column 3, while type 3 stretches its text across columns 2 and 3 instead.
                    if (infoRow.PhoneType == 1)
                    {
                        grdContacts.Children.Add(new Label { Text = infoRow.PhoneText }, 2, I);
                        // The call button's CommandParameter keeps PhoneCallNumber, which can
                        // differ from the displayed PhoneText, for BtnCall_Clicked to dial; the
                        // negative top margin shifts it up 9 units within its cell.
                        var btnCall = new Button()
                        {
                            Text = "تماس",
                            HeightRequest = 35,
                            Padding = 0,
                            Margin = new Thickness(0, -9, 0, 0),
                            TextColor = Color.White,
                            BackgroundColor = Color.FromHex("28a745"),
                            CommandParameter = infoRow.PhoneCallNumber
                        };
                        btnCall.Clicked += BtnCall_Clicked;

                        grdContacts.Children.Add(btnCall, 3, I);
                    }
                    else if (infoRow.PhoneType == 2)
                    {
                        grdContacts.Children.Add(new Label { Text = infoRow.PhoneText }, 2, I);
                    }
                    else if (infoRow.PhoneType == 3)
                    {
                        grdContacts.Children.Add(new Label { Text = infoRow.PhoneText }, 2, 4, I, I + 1);
                    }
                    else if (infoRow.PhoneType == 4)
                    {
                        grdContacts.Children.Add(new Label { Text = infoRow.PhoneText }, 2, I);
                        // The SMS button carries the same PhoneCallNumber field as the call button
                        // and hands it to BtnSMS_Clicked as the recipient.
                        var btnSMS = new Button()
                        {
                            Text = "پیامک",
                            HeightRequest = 35,
                            Padding = 0,
                            Margin = new Thickness(0, -9, 0, 0),
                            TextColor = Color.White,
                            BackgroundColor = Color.FromHex("fcb03d"),
                            CommandParameter = infoRow.PhoneCallNumber
                        };
                        btnSMS.Clicked += BtnSMS_Clicked;

                        grdContacts.Children.Add(btnSMS, 3, I);
                    }
                }
            }

        }
        private async void BtnMapGo_Clicked(object sender, EventArgs e)
        {
            // Recovers the Location that was stored on the button when the branch header was
            // built.
            Location location = (Location)((Button)sender).CommandParameter;
            var options = new MapLaunchOptions { Name = "Evvomex Language Institute" };
            try
            {
                // Opens the platform map app at the branch point with a display name;
                // FeatureNotSupportedException gets a fixed alert, and any other error shows its
                // own message.
                await Map.OpenAsync(location, options);
            }
            catch (FeatureNotSupportedException)
            {
                await DisplayAlert("مکان یابی", "دستگاه شما از این قابلیت پشتیبانی نمیکند", "تایید");
            }
            catch (Exception ex)
            {
                await DisplayAlert("خطای مکان یابی", ex.Message, "تایید");
            }
        }
        private void BtnCall_Clicked(object sender, EventArgs e)
        {
            // CommandParameter holds the PhoneCallNumber set when the row was built;
            // PlacePhoneCall is started without being awaited, so its alerts can appear after this
            // handler returns.
            var phoneNumber = ((Button)sender).CommandParameter.ToString();
            PlacePhoneCall(phoneNumber);
        }
        private void BtnSMS_Clicked(object sender, EventArgs e)
        {
            var phoneNumber = ((Button)sender).CommandParameter.ToString();
            // Passes an empty message body, so the composer opens with only the recipient filled
            // in.
            SendSms("",phoneNumber);
        }
        /// <summary>
        /// Opens the dialer with the given number; ArgumentNullException and
        /// FeatureNotSupportedException each get a fixed alert, and any other exception shows its
        /// own message.
        /// </summary>
        public async Task PlacePhoneCall(string number)
        {
            try
            {
                PhoneDialer.Open(number);
            }
            
            catch (ArgumentNullException)
            {
                await DisplayAlert("خطای شماره گیری", "شماره صحیح نمیباشد", "تایید");
            }
            catch (FeatureNotSupportedException)
            {
                await DisplayAlert("خطای شماره گیری", "دستگاه شما از این قابلیت پشتیبانی نمیکند", "تایید");
            }
            catch (Exception ex)
            {
                await DisplayAlert("خطای شماره گیری", ex.Message, "تایید");
            }
        }
        public async Task SendSms(string messageText, string recipient)
        {
            try
            {
                // Wraps the single recipient in an array, as the SmsMessage constructor expects,
                // and awaits the composer.
                await Sms.ComposeAsync(new SmsMessage(messageText, new[] { recipient }));
            }
            catch (FeatureNotSupportedException)
            {
                await DisplayAlert("خطای ارسال پیامک", "دستگاه شما از این قابلیت پشتیبانی نمیکند", "تایید");
            }
            catch (Exception ex)
            {
                await DisplayAlert("خطای ارسال پیامک", ex.Message, "تایید");
            }
        }
    }
}
