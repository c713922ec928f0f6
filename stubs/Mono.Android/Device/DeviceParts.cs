// Part of the Android host stand-in: the installed app's package, the permissions the driver
// gave, and the notification shade.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Newtonsoft.Json;

namespace DeviceHost
{
    /// <summary>
    /// The app as Android installs it: its components from the assembly's attributes, its
    /// resources from its Resource class and strings.xml, its name and version from its manifest.
    /// </summary>
    internal class AppPackage
    {
        private static readonly XNamespace AndroidNamespace = "http://schemas.android.com/apk/res/android";

        private string _folder;
        private XElement _manifest;

        public string Name { get; private set; }

        public string VersionName { get; private set; }

        public Resources Resources { get; private set; }

        public Type ApplicationType { get; private set; }

        public Type LauncherActivity { get; private set; }

        public Type[] Services { get; private set; }

        public static AppPackage Load(Assembly assembly)
        {
            var folder = Path.GetDirectoryName(assembly.Location);
            var manifest = XElement.Load(Path.Combine(folder, "Properties", "AndroidManifest.xml"));
            var types = assembly.GetTypes();
            var names = types.Where(type => type.Name == "Resource" && type.GetNestedTypes().Any())
                .SelectMany(type => type.GetNestedTypes())
                .SelectMany(kind => kind.GetFields().Where(field => field.IsLiteral)
                    .Select(field => (Id: (int)field.GetValue(null), Name: GetKind(kind.Name) + "/" + field.Name)))
                .GroupBy(resource => resource.Id)
                .ToDictionary(group => group.Key, group => group.First().Name);
            var strings = XElement.Load(Path.Combine(folder, "Resources", "values", "strings.xml"))
                .Elements("string")
                .ToDictionary(element => (string)element.Attribute("name"), element => element.Value);
            return new AppPackage
            {
                _folder = folder,
                _manifest = manifest,
                Name = (string)manifest.Attribute("package"),
                VersionName = (string)manifest.Attribute(AndroidNamespace + "versionName"),
                Resources = new Resources(names, strings),
                ApplicationType = types.First(type => type.GetCustomAttribute<ApplicationAttribute>() != null),
                LauncherActivity = types.First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true),
                Services = types.Where(type => type.GetCustomAttribute<ServiceAttribute>() != null).ToArray()
            };
        }

        /// <summary>
        /// The service that receives the given Firebase action.
        /// </summary>
        public Type FindService(string action)
        {
            return Services.First(type => type.GetCustomAttributes<IntentFilterAttribute>()
                .Any(filter => filter.Actions.Contains(action)));
        }

        /// <summary>
        /// The paths that the manifest's file provider for the authority shares: the xml resource
        /// its FILE_PROVIDER_PATHS meta-data names. An authority the manifest doesn't declare fails
        /// as on Android.
        /// </summary>
        public XElement GetFileProviderPaths(string authority)
        {
            var provider = _manifest.Descendants("provider").FirstOrDefault(element =>
                    ((string)element.Attribute(AndroidNamespace + "authorities")).Split(';').Contains(authority))
                ?? throw new Java.Lang.IllegalArgumentException("Couldn't find meta-data for provider with authority " + authority);
            var resource = (string)provider.Elements("meta-data")
                .First(element => (string)element.Attribute(AndroidNamespace + "name") == "android.support.FILE_PROVIDER_PATHS")
                .Attribute(AndroidNamespace + "resource");
            return XElement.Load(Path.Combine(_folder, "Resources", resource.TrimStart('@') + ".xml"));
        }

        private static string GetKind(string className)
        {
            return className == "Attribute" ? "attr" : className.ToLowerInvariant();
        }
    }

    /// <summary>
    /// Runtime permissions (and the overlay setting) the driver allowed or refused, kept in the
    /// data folder as Android keeps them across restarts.
    /// </summary>
    internal class PermissionStore
    {
        private readonly string _path;
        private readonly Dictionary<string, bool> _answers;

        public PermissionStore(string dataFolder)
        {
            _path = Path.Combine(dataFolder, "permissions.json");
            _answers = File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, bool>>(File.ReadAllText(_path))
                : new Dictionary<string, bool>();
        }

        /// <summary>
        /// Before Android 6 every permission is granted at install.
        /// </summary>
        public bool IsGranted(string permission)
        {
            lock (_answers)
            {
                return Device.Current.Settings.SdkInt < 23 || _answers.TryGetValue(permission, out var granted) && granted;
            }
        }

        public bool WasDenied(string permission)
        {
            lock (_answers)
            {
                return _answers.TryGetValue(permission, out var granted) && !granted;
            }
        }

        public void Answer(IEnumerable<string> permissions, bool granted)
        {
            lock (_answers)
            {
                foreach (var permission in permissions)
                {
                    _answers[permission] = granted;
                }

                File.WriteAllText(_path, JsonConvert.SerializeObject(_answers));
            }
        }
    }

    /// <summary>
    /// Shows notifications; on Android 8 and later only on a channel the app created.
    /// </summary>
    internal class NotificationCenter
    {
        private readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();
        private readonly Dictionary<int, string> _foreground = new Dictionary<int, string>();

        public void CreateChannel(NotificationChannel channel)
        {
            lock (_channels)
            {
                if (_channels.ContainsKey(channel.Id))
                {
                    return;
                }

                _channels[channel.Id] = channel;
            }

            Device.Current.Print("notification", "channel " + channel.Id + " \"" + channel.Name + "\" created, sound "
                + DescribeSound(channel));
        }

        public void Show(Notification notification)
        {
            Device.Current.Print("notification", Describe(notification));
        }

        /// <summary>
        /// A service's ongoing notification; shown again only when it changes.
        /// </summary>
        public void ShowForeground(Service service, int id, Notification notification)
        {
            var text = "foreground " + service.GetType().Name + " " + Describe(notification);
            lock (_foreground)
            {
                if (_foreground.TryGetValue(id, out var shown) && shown == text)
                {
                    return;
                }

                _foreground[id] = text;
            }

            Device.Current.Print("notification", text);
        }

        private string Describe(Notification notification)
        {
            var content = "\"" + notification.Title + "\" \"" + notification.Text + "\"";
            if (Device.Current.Settings.SdkInt < 26)
            {
                return content + ", sound " + (notification.Sound?.ToString() ?? "none");
            }

            lock (_channels)
            {
                return _channels.TryGetValue(notification.ChannelId ?? string.Empty, out var channel)
                    ? "[" + channel.Id + "] " + content + ", sound " + DescribeSound(channel)
                    : "dropped, no channel " + notification.ChannelId + ": " + content;
            }
        }

        private static string DescribeSound(NotificationChannel channel)
        {
            return channel.HasSoundSet ? channel.Sound?.ToString() ?? "none" : "default";
        }
    }
}
