/*
 * Signs the student out by removing the stored credentials and latest message id from secure
 * storage and clearing the user and class list kept on App, then shows the login page modally; on
 * appearing, the sign-out button is disabled when no user name is stored.
 */
using Xamarin.Essentials; 
using Xamarin.Forms; 
using Xamarin.Forms.Xaml; 

namespace TorraTor.Pages 
{ 
  [XamlCompilation(XamlCompilationOptions.Compile)] 
  public partial class LogOffPage : ContentPage 
  { 
    public LogOffPage () 
    { 
      InitializeComponent (); 
    } 

    protected async override void OnAppearing() 
    { 
      base.OnAppearing(); 
      var user = await SecureStorage.GetAsync("userName"); 

      if (user == null) 
      { 
        lblLogOffMsg.Text = "شماره دانشجویی و کلمه عبور شما در سیستم ذخیره نشده"; 
        btnLogOff.IsEnabled = false; 
        btnLogOff.TextColor = Color.Gray; 
      } 
    } 

    private void BtnLogOff_Clicked(System.Object sender, System.EventArgs e) 
    { 
      SecureStorage.Remove("userName"); 
      SecureStorage.Remove("pass"); 
      SecureStorage.Remove("latestMessageId"); 
      App._CurrentUser = null; 

      // The list is null for a student without classes and on a second sign-out.
      App._studentClasses?.Clear(); 
      App._studentClasses = null; 

      // Removing this page first keeps it out of the navigation stack beneath the login page.
      Navigation.RemovePage(this); 
      Navigation.PushModalAsync(new LoginPage()); 
    } 

    private void BtnExit_Clicked(System.Object sender, System.EventArgs e) 
    { 
      System.Diagnostics.Process.GetCurrentProcess().Kill(); 
    } 
  } 
}
