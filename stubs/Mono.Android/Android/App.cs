// Stand-in for Android.App of Mono.Android: activities, the application, services and
// notifications. The device drives their lifecycles and shows what they post.

using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using DeviceHost;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool AllowBackup { get; set; }
        public bool UsesCleartextTraffic { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public Android.Content.PM.ForegroundService ForegroundServiceType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class AlertDialog : Java.Lang.Object
    {
    }

    public class Application : Context
    {
        private readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public static Context Context { get; internal set; }

        internal IEnumerable<IActivityLifecycleCallbacks> Callbacks => _callbacks.ToArray();

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            _callbacks.Add(callback);
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            _callbacks.Remove(callback);
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : Context
    {
        public Window Window { get; } = new Window();

        /// <summary>
        /// Each lifecycle step tells the application's lifecycle callbacks, as Android's do.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Dispatch(callbacks => callbacks.OnActivityCreated(this, savedInstanceState));
        }

        protected virtual void OnStart()
        {
            Dispatch(callbacks => callbacks.OnActivityStarted(this));
        }

        protected virtual void OnResume()
        {
            Dispatch(callbacks => callbacks.OnActivityResumed(this));
        }

        protected virtual void OnPause()
        {
            Dispatch(callbacks => callbacks.OnActivityPaused(this));
        }

        protected virtual void OnStop()
        {
            Dispatch(callbacks => callbacks.OnActivityStopped(this));
        }

        protected virtual void OnDestroy()
        {
            Dispatch(callbacks => callbacks.OnActivityDestroyed(this));
        }

        private void Dispatch(Action<Application.IActivityLifecycleCallbacks> action)
        {
            foreach (var callbacks in ((Application)Application.Context).Callbacks)
            {
                action(callbacks);
            }
        }

        internal void PerformCreate() => OnCreate(null);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Back closes the activity unless a subclass handles it.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            Device.Current.FinishActivity(this);
        }

        public override void StartActivity(Intent intent)
        {
            Device.Current.StartActivity(intent, this, -1);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.Current.StartActivity(intent, this, requestCode);
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Device.Current.RequestPermissions(this, permissions, requestCode);
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        public Android.Content.PM.Permission CheckSelfPermission(string permission)
        {
            return Device.Current.Permissions.IsGranted(permission)
                ? Android.Content.PM.Permission.Granted
                : Android.Content.PM.Permission.Denied;
        }

        /// <summary>
        /// True after the driver refused the permission once, as Android answers.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission)
        {
            return Device.Current.Permissions.WasDenied(permission);
        }
    }

    public enum StartCommandResult
    {
        Sticky = 1
    }

    [Flags]
    public enum StartCommandFlags
    {
    }

    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnTaskRemoved(Intent rootIntent)
        {
        }

        public void StopSelf()
        {
            Device.Current.StopService(new Intent(this, GetType()));
        }

        public void StartForeground(int id, Notification notification)
        {
            Device.Current.Notifications.ShowForeground(this, id, notification);
        }
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4
    }

    public enum NotificationPriority
    {
        Default = 0
    }

    [Flags]
    public enum NotificationDefaults
    {
        Vibrate = 2,
        Lights = 4
    }

    /// <summary>
    /// What a notification shows.
    /// </summary>
    public class Notification : Java.Lang.Object
    {
        internal string ChannelId { get; set; }

        internal string Title { get; set; }

        internal string Text { get; set; }

        internal Android.Net.Uri Sound { get; set; }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }

        public Android.Net.Uri Sound { get; private set; }

        /// <summary>
        /// Without a sound set the channel plays the default one; a null sound is silence.
        /// </summary>
        internal bool HasSoundSet { get; private set; }

        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes)
        {
            Sound = sound;
            HasSoundSet = true;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public static NotificationManager FromContext(Context context)
        {
            return new NotificationManager();
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            Device.Current.Notifications.CreateChannel(channel);
        }

        public void Notify(int id, Notification notification)
        {
            Device.Current.Notifications.Show(notification);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }

    public class PendingIntent : Java.Lang.Object
    {
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent();
        }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80,
        Secure = 0x2000
    }

    public class Window : Java.Lang.Object
    {
        public void AddFlags(WindowManagerFlags flags)
        {
        }
    }

    public enum SurfaceOrientation
    {
        Rotation0,
        Rotation90,
        Rotation270 = 3
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => Device.Current.Rotated ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0;
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public void SetBackgroundResource(int resid)
        {
        }

        public void SetBackgroundColor(Android.Graphics.Color color)
        {
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            public LayoutParams(int width, int height)
            {
            }
        }
    }
}
