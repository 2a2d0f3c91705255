/*
 * Lists the student's unfinished classes and opens the chat page for the class whose button is
 * tapped. The list is rebuilt from App._studentClasses every time the page appears.
 */
using TorraTor.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatRoomSelectClassPage : ContentPage
    {
        public ChatRoomSelectClassPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            //Load classes.
            List<ClassInfoViewModel> lstActiveClasses = new List<ClassInfoViewModel>();
            foreach (ClassInfoViewModel cl in App._studentClasses)
            {
                // Only classes whose IsFinished is false are kept.
                if (cl.IsFinished == false)
                    lstActiveClasses.Add(cl);
            }
            lstClasses.ItemsSource = lstActiveClasses;

        }

        private void BtnChat_Clicked(object sender, EventArgs e)
        {
            // The tapped button's CommandParameter carries the class id.
            int classid = Convert.ToInt32(((Button)sender).CommandParameter);
            Navigation.PushAsync(new ChatRoomPage(classid));
        }
    }
}
