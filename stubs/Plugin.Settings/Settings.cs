// Stand-in for Xam.Plugins.Settings, which is not served here: the settings contract with the
// bool, int and string values the app uses, and the Android implementation, whose values persist
// in a file in the app's data folder (LocalApplicationData, as the Android host sets it) instead
// of Android's shared preferences.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Persistent app settings; a missing key reads as the default given.
    /// </summary>
    public interface ISettings
    {
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);

        int GetValueOrDefault(string key, int defaultValue, string fileName = null);

        string GetValueOrDefault(string key, string defaultValue, string fileName = null);

        bool AddOrUpdateValue(string key, bool value, string fileName = null);

        bool AddOrUpdateValue(string key, int value, string fileName = null);

        /// <summary>
        /// A null value removes the key, as Android's preferences do.
        /// </summary>
        bool AddOrUpdateValue(string key, string value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    /// <summary>
    /// All instances share one store, as they share the preferences file on Android.
    /// </summary>
    public class SettingsImplementation : ISettings
    {
        private static readonly object Locker = new object();
        private static Dictionary<string, string> _values;
        private static string _path;

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
        {
            var value = Get(key);
            return value == null ? defaultValue : bool.Parse(value);
        }

        public int GetValueOrDefault(string key, int defaultValue, string fileName = null)
        {
            var value = Get(key);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            return Get(key) ?? defaultValue;
        }

        public bool AddOrUpdateValue(string key, bool value, string fileName = null)
        {
            return Set(key, value.ToString());
        }

        public bool AddOrUpdateValue(string key, int value, string fileName = null)
        {
            return Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            return Set(key, value);
        }

        private static string Get(string key)
        {
            lock (Locker)
            {
                return Load().TryGetValue(key, out var value) ? value : null;
            }
        }

        private static bool Set(string key, string value)
        {
            lock (Locker)
            {
                var values = Load();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }

                File.WriteAllText(_path, JsonConvert.SerializeObject(values));
                return true;
            }
        }

        /// <summary>
        /// Reads the file once per data folder.
        /// </summary>
        private static Dictionary<string, string> Load()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create), "Settings.json");
            if (path != _path)
            {
                _path = path;
                _values = File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }

            return _values;
        }
    }
}
