// Stand-in for Android.Content of Mono.Android: contexts and intents, answered by the device.

using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using DeviceHost;

namespace Android.Content
{
    /// <summary>
    /// What every context shares; the device answers for the app's package.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string LocationService = "location";

        public string PackageName => Device.Current.Package.Name;

        public PackageManager PackageManager { get; } = new PackageManager();

        public Resources Resources => Device.Current.Package.Resources;

        public Resources.Theme Theme { get; } = new Resources.Theme();

        public Context ApplicationContext => Android.App.Application.Context;

        public Looper MainLooper => Looper.MainLooper;

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            return Device.Current.GetSystemService(name);
        }

        public virtual void StartActivity(Intent intent)
        {
            Device.Current.StartActivity(intent, null, 0);
        }

        public ComponentName StartService(Intent intent)
        {
            Device.Current.StartService(intent);
            return new ComponentName();
        }

        public bool StopService(Intent intent)
        {
            return Device.Current.StopService(intent);
        }

        /// <summary>
        /// The app's own folder for files of the given kind (all kinds when null), in the device's
        /// data folder.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            return new Java.IO.File(System.IO.Path.Combine(Device.Current.Settings.DataFolder, "external", type ?? string.Empty));
        }
    }

    public class ComponentName : Java.Lang.Object
    {
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraText = "android.intent.extra.TEXT";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// An explicit intent for a component of this app.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; private set; }

        public Android.Net.Uri Data { get; private set; }

        public string Package { get; private set; }

        public string Type { get; private set; }

        public Type Component { get; }

        public IDictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent AddFlags(ActivityFlags flags)
        {
            return this;
        }

        public Intent AddCategory(string category)
        {
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, Java.Lang.Object value)
        {
            Extras[name] = value;
            return this;
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: names from its Resource class, strings from its strings.xml.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        private readonly IDictionary<int, string> _names;
        private readonly IDictionary<string, string> _strings;

        internal Resources(IDictionary<int, string> names, IDictionary<string, string> strings)
        {
            _names = names;
            _strings = strings;
        }

        public Android.Util.DisplayMetrics DisplayMetrics => Device.Current.DisplayMetrics;

        public string GetResourceEntryName(int resId)
        {
            if (!_names.TryGetValue(resId, out var name))
            {
                throw new NotFoundException("Unable to find resource ID #0x" + resId.ToString("x"));
            }

            return name.Substring(name.IndexOf('/') + 1);
        }

        public string GetString(int resId)
        {
            var name = GetResourceEntryName(resId);
            if (!_names[resId].StartsWith("string/") || !_strings.TryGetValue(name, out var value))
            {
                throw new NotFoundException("String resource ID #0x" + resId.ToString("x"));
            }

            return value;
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// Theme attributes resolve to themselves: the theme names no other resources.
            /// </summary>
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
            {
                outValue.ResourceId = resid;
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum LaunchMode
    {
        SingleTop = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ForegroundService
    {
        TypeLocation = 8
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// Only this app's own package is known by name.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Device.Current.Package.Name)
            {
                throw new Exception("Package not found: " + packageName);
            }

            return new PackageInfo { VersionName = Device.Current.Package.VersionName };
        }

        /// <summary>
        /// One entry for each installed app that opens the intent.
        /// </summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var found = new List<ResolveInfo>();
            if (Device.Current.FindApp(intent) != null)
            {
                found.Add(new ResolveInfo());
            }

            return found;
        }
    }
}
