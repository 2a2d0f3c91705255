using System.Threading.Tasks;
using Device = Xamarin.Forms.Device;

namespace TorraTor
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public AppShell()
        {
            InitializeComponent();

            // Binding to itself lets the Shell's XAML bind to this class's own members.
            BindingContext = this;
        }

        public async Task gotoHomePage()
        {
            // The leading // makes this an absolute route, so it replaces the current navigation
            // stack.
            await Current.GoToAsync("//menu/home");
        }

        protected override bool OnBackButtonPressed()
        {
            if (Navigation.NavigationStack.Count == 1)
            {
                // OnBackButtonPressed must return at once, so the awaited alert runs afterwards on
                // the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var action = await DisplayAlert("خروج", "آیا میخواهید از نرم افزار خارج شوید؟", "بله", "خیر");

                    if (action)
                    {
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }
                });

                // True consumes the back press; the process is killed only when the alert's accept
                // button makes it return true.
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
    }
}
