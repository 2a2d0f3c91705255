/*
 * Sets up shared static state when the application object is built: a JSON HTTP client whose base
 * address depends on whether a debugger is attached, slots for the signed-in user and class data,
 * and a login page as the first navigable screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using TorraTor.Models;
using TorraTor.Pages;
using Xamarin.Forms;

namespace TorraTor
{
    public partial class App : Application
    {
        /// <summary>
        /// Evaluated once at type initialization, so attaching a debugger later does not change the
        /// address.
        /// </summary>
        public static string _BaseApiUrl = Debugger.IsAttached ? "http://192.168.1.5/" : "https://www.institute-portal.example/";
        public static System.Net.Http.HttpClient _webClient = new System.Net.Http.HttpClient();
        public static ObservableCollection<ClassInfoViewModel> _studentClasses;
        public static UserDataViewModel _CurrentUser{ get; set; }
        public static StudentExtraInfoViewModel _StudentExtraInfo{ get; set; }
        public App()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            InitializeComponent();
            // The base address and Accept header are set here, before any page can send a request
            // with this client.
            _webClient = new System.Net.Http.HttpClient();
            _webClient.BaseAddress = new Uri(_BaseApiUrl);
            _webClient.DefaultRequestHeaders.Accept.Clear();
            _webClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // Static fields outlive an App instance, so this clears extra info carried over from
            // earlier.
            _StudentExtraInfo = null;
            // Wrapping the login page in a NavigationPage lets later pages be pushed onto its
            // stack.
            MainPage = new NavigationPage(new LoginPage()); 
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
