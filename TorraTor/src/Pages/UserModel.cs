/*
 * Plain data holder exposing three settable string properties, with no validation or behavior.
 */
using Xamarin.Forms.Xaml;

namespace TorraTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class UserModel
    {
        public string title { set; get; }
        public string usr { set; get; }
        public string pass { set; get; }
    }
}
