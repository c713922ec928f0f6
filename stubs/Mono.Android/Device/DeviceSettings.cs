// Part of the Android host stand-in: the device's settings, from options or the environment.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DeviceHost
{
    /// <summary>
    /// Android version, screen, data folder, hosts and installed apps of the device.
    /// </summary>
    public class DeviceSettings
    {
        public int SdkInt { get; set; } = 30;

        public int WidthDp { get; set; } = 360;

        public int HeightDp { get; set; } = 640;

        public string DataFolder { get; set; } = Path.Combine(Path.GetTempPath(), "device-data");

        /// <summary>
        /// Host names ("*." for any subdomain) and the base address each resolves to.
        /// </summary>
        public List<(string Host, Uri Target)> Hosts { get; } = new List<(string, Uri)>();

        /// <summary>
        /// Installed apps: a package and the schemes or hosts it opens.
        /// </summary>
        public List<(string Package, string[] Opens)> Apps { get; } = new List<(string, string[])>();

        /// <summary>
        /// Reads --sdk N, --screen WxH, --data DIR, --hosts "NAME,NAME=URL;...",
        /// --apps "PACKAGE=SCHEME,HOST;..." and falls back to DEVICE_SDK, DEVICE_SCREEN,
        /// DEVICE_DATA, DEVICE_HOSTS and DEVICE_APPS. Without apps a browser is installed.
        /// </summary>
        public static DeviceSettings Parse(IList<string> args)
        {
            string Get(string name)
            {
                var index = args.IndexOf("--" + name);
                return index >= 0 && index + 1 < args.Count
                    ? args[index + 1]
                    : Environment.GetEnvironmentVariable("DEVICE_" + name.ToUpperInvariant());
            }

            var settings = new DeviceSettings();
            settings.SdkInt = int.Parse(Get("sdk") ?? settings.SdkInt.ToString());
            var screen = (Get("screen") ?? "360x640").Split('x');
            settings.WidthDp = int.Parse(screen[0]);
            settings.HeightDp = int.Parse(screen[1]);
            settings.DataFolder = Path.GetFullPath(Get("data") ?? settings.DataFolder);
            foreach (var rule in Split(Get("hosts"), ';'))
            {
                var parts = rule.Split('=');
                settings.Hosts.AddRange(Split(parts[0], ',').Select(host => (host, new Uri(parts[1]))));
            }

            foreach (var app in Split(Get("apps") ?? "com.android.chrome=http,https", ';'))
            {
                var parts = app.Split('=');
                settings.Apps.Add((parts[0].Trim(), Split(parts.Length > 1 ? parts[1] : null, ',').ToArray()));
            }

            return settings;
        }

        /// <summary>
        /// The address on this machine for an address of a host the settings name, else null.
        /// </summary>
        internal Uri Resolve(Uri address)
        {
            var rule = Hosts.FirstOrDefault(host => host.Host.StartsWith("*.")
                ? address.Host.EndsWith(host.Host.Substring(1), StringComparison.OrdinalIgnoreCase)
                : string.Equals(address.Host, host.Host, StringComparison.OrdinalIgnoreCase));
            return rule.Target == null ? null : new Uri(rule.Target.GetLeftPart(UriPartial.Authority) + address.PathAndQuery);
        }

        private static IEnumerable<string> Split(string value, char separator)
        {
            return (value ?? string.Empty).Split(separator).Select(part => part.Trim()).Where(part => part.Length > 0);
        }
    }
}
