// The start: does the Android head's part (Forms.Init, the platform's DependencyService classes,
// LoadApplication(new App())) on the headless platform, and no more.
// Start: dotnet run --project TorraTorHost -- http://127.0.0.1:5080/
using System.Threading;
using TorraTor;
using TorraTor.Codes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Headless;

namespace TorraTorHost
{
    public static class Program
    {
        /// <summary>
        /// Points the app at the API, starts the platform, registers the app's platform classes and
        /// shows a new App.
        /// </summary>
        public static App Start(string apiUrl = "http://127.0.0.1:5080/")
        {
            AppInfo.VersionString = typeof(Program).Assembly.GetName().Version.ToString(3);
            App._BaseApiUrl = apiUrl.EndsWith("/") ? apiUrl : apiUrl + "/";
            HeadlessPlatform.Init();
            return HeadlessPlatform.Invoke(() =>
            {
                DependencyService.RegisterSingleton<INotificationManager>(new NotificationManager());
                DependencyService.RegisterSingleton<IMediaService>(new MediaService());
                var app = new App();
                HeadlessPlatform.Show(app);
                return app;
            });
        }

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
            // The app ends itself (exit, pay, update); Ctrl+C ends it too.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
