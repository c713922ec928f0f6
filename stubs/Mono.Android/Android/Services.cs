// Stand-in for the AndroidX, Firebase and Xamarin.Essentials bindings the app calls: the
// notification builder, the file provider, Firebase's token and messaging services, and
// Essentials' Android start-up.

using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using DeviceHost;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        /// <summary>
        /// Collects what the notification shows; looks and behaviour flags don't show here.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            public Builder SetSound(Android.Net.Uri sound)
            {
                _notification.Sound = sound;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) => this;

            public Builder SetColor(int argb) => this;

            public Builder SetDefaults(int defaults) => this;

            public Builder SetPriority(int priority) => this;

            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) => this;

            public Builder SetContentIntent(PendingIntent intent) => this;

            public Notification Build()
            {
                return _notification;
            }
        }
    }
}

namespace AndroidX.Core.Content
{
    /// <summary>
    /// Hands out content addresses for the app's files.
    /// </summary>
    public static class FileProvider
    {
        private static readonly Dictionary<string, string> Paths = new Dictionary<string, string>();

        /// <summary>
        /// The address under the name of the provider's path whose folder holds the file. Of the
        /// kinds of path, the device has the app's external files folder.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var path = System.IO.Path.GetFullPath(file.AbsolutePath);
            var root = context.GetExternalFilesDir(null).AbsolutePath;
            var shared = Device.Current.Package.GetFileProviderPaths(authority).Elements("external-files-path")
                .Select(element => (Name: (string)element.Attribute("name"),
                    Folder: System.IO.Path.GetFullPath(System.IO.Path.Combine(root, (string)element.Attribute("path") ?? string.Empty))))
                .Where(entry => path.StartsWith(entry.Folder + System.IO.Path.DirectorySeparatorChar))
                .OrderByDescending(entry => entry.Folder.Length)
                .FirstOrDefault();
            if (shared.Name == null)
            {
                throw new Java.Lang.IllegalArgumentException("Failed to find configured root that contains " + path);
            }

            var relative = path.Substring(shared.Folder.Length + 1).Replace(System.IO.Path.DirectorySeparatorChar, '/');
            var uri = "content://" + authority + "/" + Uri.EscapeDataString(shared.Name) + "/"
                + string.Join("/", relative.Split('/').Select(Uri.EscapeDataString));
            lock (Paths)
            {
                Paths[uri] = file.AbsolutePath;
            }

            return Android.Net.Uri.Parse(uri);
        }

        /// <summary>
        /// The file behind a content address this provider gave out.
        /// </summary>
        internal static string GetPath(Android.Net.Uri uri)
        {
            lock (Paths)
            {
                return Paths[uri.ToString()];
            }
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token { get; internal set; }
    }

    /// <summary>
    /// Told by Firebase when it issues a new registration token.
    /// </summary>
    public abstract class FirebaseInstanceIdService : Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public virtual void OnTokenRefresh()
        {
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; }
    }

    /// <summary>
    /// Given each data message Firebase delivers.
    /// </summary>
    public abstract class FirebaseMessagingService : Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Essentials' Android services are not used by the app; nothing to set up.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
