// Stand-in for Xamarin.Essentials' SecureStorage (the phone's keystore): the values are kept in a file
// under the user's local application data, so they outlive the app as on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly string _file = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "TorraTor", "securestorage.json");

        static Dictionary<string, string> Read() =>
            File.Exists(_file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_file)) : new Dictionary<string, string>();

        static void Write(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            // The values are written as plain JSON text, whereas Xamarin.Essentials encrypts them
            // through the platform keystore.
            File.WriteAllText(_file, JsonSerializer.Serialize(values));
        }

        public static Task<string> GetAsync(string key)
        {
            lock (_file)
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        /// <summary>
        /// A null value is stored here, whereas Xamarin.Essentials throws ArgumentNullException for
        /// it.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            lock (_file)
            {
                var values = Read();
                values[key] = value;
                Write(values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (_file)
            {
                var values = Read();
                var removed = values.Remove(key);
                Write(values);
                return removed;
            }
        }

        public static void RemoveAll()
        {
            lock (_file)
                Write(new Dictionary<string, string>());
        }
    }
}
