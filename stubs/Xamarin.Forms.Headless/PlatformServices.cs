// Stand-in for the Android platform services of Xamarin.Forms (the Android head can't be built or run
// here): it stands in for the phone, so RuntimePlatform is "Android"; the main thread is HeadlessPlatform's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Headless
{
    class PlatformServices : IPlatformServices
    {
        static readonly HttpClient _http = new HttpClient();
        static readonly HashSet<Timer> _timers = new HashSet<Timer>();

        public bool IsInvokeRequired => !HeadlessPlatform.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, whereas on Android it follows the phone's light or dark
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => HeadlessPlatform.Post(action);

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Body: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await _http.GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorageFile();

        /// <summary>
        /// Only prints the address, whereas the Android platform hands the URI to the phone to
        /// open.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("open: " + uri);

        /// <summary>
        /// A real timer; the callback runs on the main thread until it answers false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => HeadlessPlatform.Post(() =>
            {
                bool running;
                lock (_timers) running = _timers.Contains(timer);
                if (running && !callback())
                    StopTimer(timer);
            }), null, interval, interval);
            lock (_timers) _timers.Add(timer);
        }

        static void StopTimer(Timer timer)
        {
            lock (_timers) _timers.Remove(timer);
            timer.Dispose();
        }

        /// <summary>
        /// Stops every timer, as the end of the app's process does on the phone.
        /// </summary>
        internal static void StopTimers()
        {
            lock (_timers)
            {
                foreach (var timer in _timers)
                    timer.Dispose();
                _timers.Clear();
            }
        }

        public void QuitApplication()
        {
            Console.WriteLine("the app quits");
            Environment.Exit(0);
        }

        /// <summary>
        /// Every view measures 100 by 40 whatever its content and constraints, whereas the Android
        /// renderer measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 40));
    }

    class HeadlessTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer() =>
            _timer = new Timer(_ => HeadlessPlatform.Post(() => SendSignals(16)), null, 16, 16);

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// These sizes are fixed in this stub, whereas on a phone they are read from the device's
        /// display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary, so the system text styles that the Android provider supplies are
        /// absent here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The app's own storage, in a folder under the temporary files.
    /// </summary>
    class IsolatedStorageFile : IIsolatedStorageFile
    {
        static readonly string _root = Path.Combine(Path.GetTempPath(), "TorraTor.storage");

        static string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
