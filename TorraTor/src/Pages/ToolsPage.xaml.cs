/*
 * Serves as a menu page whose buttons each push a new dictionary or chat-room class selection page
 * onto the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolsPage : ContentPage
    {
        public ToolsPage()
        {
            InitializeComponent();
        }

        private void btnDictionary_Clicked(object sender, EventArgs e)
        {
            // Pushing rather than replacing keeps this page underneath, so going back returns
            // here; it needs a NavigationPage host.
            Navigation.PushAsync(new DictionaryPage());
        }

        private void BtnChatRoom_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ChatRoomSelectClassPage());
        }
    }
}
