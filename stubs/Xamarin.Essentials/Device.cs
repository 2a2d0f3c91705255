// Stand-in for the phone's device APIs of Xamarin.Essentials: the served package's netstandard assembly
// throws NotImplementedInReferenceAssemblyException for them. Only the members that the app calls,
// with the real signatures. Browser, Launcher, Map, PhoneDialer, Sms and TextToSpeech print and record
// what they were asked (Requests); AppInfo and Connectivity hold settable values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// What the app asked the device to open, dial, send or say, in order.
    /// </summary>
    public static class Requests
    {
        static readonly List<string> _made = new List<string>();

        public static IReadOnlyList<string> Made
        {
            get { lock (_made) return _made.ToList(); }
        }

        public static void Clear()
        {
            lock (_made) _made.Clear();
        }

        internal static Task Record(string request)
        {
            Console.WriteLine("device: " + request);
            lock (_made) _made.Add(request);
            return Task.CompletedTask;
        }
    }

    public static class AppInfo
    {
        /// <summary>
        /// Set by the host from its own version, as the Android manifest gives it on the phone.
        /// </summary>
        public static string VersionString { get; set; } = "1.0.0";
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public class FeatureNotSupportedException : Exception
    {
        public FeatureNotSupportedException() { }

        public FeatureNotSupportedException(string message) : base(message) { }

        public FeatureNotSupportedException(string message, Exception innerException) : base(message, innerException) { }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => Requests.Record("Launcher " + uri);

        /// <summary>
        /// Answers false, opening nothing, for a string that is no absolute URI.
        /// </summary>
        public static async Task<bool> TryOpenAsync(string uri)
        {
            if (!Uri.TryCreate(uri, UriKind.Absolute, out _))
                return false;
            await Requests.Record("Launcher " + uri);
            return true;
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public enum BrowserTitleMode { Default, Show, Hide }

    public class BrowserLaunchOptions
    {
        public System.Drawing.Color? PreferredToolbarColor { get; set; }
        public System.Drawing.Color? PreferredControlColor { get; set; }
        public BrowserLaunchMode LaunchMode { get; set; }
        public BrowserTitleMode TitleMode { get; set; }
    }

    public static class Browser
    {
        public static async Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            await Requests.Record("Browser " + uri.AbsoluteUri);
            return true;
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options) =>
            Requests.Record(FormattableString.Invariant($"Map {location.Latitude},{location.Longitude} {options?.Name}"));
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Requests.Record("PhoneDialer " + number);
        }
    }

    public class SmsMessage
    {
        public SmsMessage(string body, IEnumerable<string> recipients)
        {
            Body = body;
            Recipients = new List<string>(recipients);
        }

        public string Body { get; set; }
        public List<string> Recipients { get; set; }
    }

    public static class Sms
    {
        public static Task ComposeAsync(SmsMessage message) =>
            Requests.Record("Sms " + string.Join(";", message.Recipients) + " " + message.Body);
    }

    public static class TextToSpeech
    {
        public static Task SpeakAsync(string text, CancellationToken cancelToken = default) =>
            Requests.Record("TextToSpeech " + text);
    }
}
