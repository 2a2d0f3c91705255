using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    /// <summary>
    /// Plain holder; every property stays null until a caller assigns it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class UserModel
    {
        public string title { set; get; }
        public string usr { set; get; }
        public string pass { set; get; }
    }
}
