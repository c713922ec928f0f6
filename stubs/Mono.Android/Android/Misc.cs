// Stand-in for the smaller Android namespaces of Mono.Android that the app calls: widgets,
// graphics, media, sensors, settings, URIs and locations.

using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using DeviceHost;

namespace Android
{
    /// <summary>
    /// The platform's own resource ids.
    /// </summary>
    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 17170445;
        }
    }
}

namespace Android.Net
{
    /// <summary>
    /// An immutable URI reference; unlike System.Uri it keeps opaque forms such as tel:123.
    /// </summary>
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public string Scheme => _text.Contains(":") ? _text.Substring(0, _text.IndexOf(':')) : null;

        /// <summary>
        /// Host and port of a hierarchical URI, null otherwise.
        /// </summary>
        public string Authority
        {
            get
            {
                var start = _text.IndexOf("://", StringComparison.Ordinal);
                if (start < 0)
                {
                    return null;
                }

                var rest = _text.Substring(start + 3);
                var end = rest.IndexOfAny(new[] { '/', '?', '#' });
                return end < 0 ? rest : rest.Substring(0, end);
            }
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}

namespace Android.Util
{
    public class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; internal set; }

        public int HeightPixels { get; internal set; }

        public float Density { get; internal set; }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return new Toast(context.GetString(resId));
        }

        public void Show()
        {
            Device.Current.Print("toast", _text);
        }
    }

    public class Button : Android.Views.View
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ListView : Android.Views.ViewGroup
    {
        public ListView(Context context) : base(context)
        {
        }

        public Android.Graphics.Color CacheColorHint { get; set; }

        public void SetSelector(int resID)
        {
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        private Color(int argb)
        {
            _argb = argb;
        }

        public static Color Transparent => new Color(0);

        /// <summary>
        /// Parses #RRGGBB or #AARRGGBB.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var argb = Convert.ToUInt32(colorString.Substring(1), 16);
            return new Color((int)(colorString.Length == 7 ? argb | 0xff000000 : argb));
        }

        public static explicit operator int(Color color)
        {
            return color._argb;
        }
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            res.GetResourceEntryName(id);
            return new Bitmap();
        }
    }
}

namespace Android.Media
{
    public enum AudioContentType
    {
        Sonification = 4
    }

    public enum AudioUsageKind
    {
        Notification = 5
    }

    public class AudioAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetContentType(AudioContentType contentType)
            {
                return this;
            }

            public Builder SetUsage(AudioUsageKind usage)
            {
                return this;
            }

            public AudioAttributes Build()
            {
                return new AudioAttributes();
            }
        }
    }

    public enum RingtoneType
    {
        Notification = 2
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            return Android.Net.Uri.Parse("content://settings/system/notification_sound");
        }
    }
}

namespace Android.Hardware
{
    public enum SensorType
    {
        MagneticField = 2,
        Gravity = 9
    }

    public enum SensorDelay
    {
        Game = 1
    }

    public enum SensorStatus
    {
    }

    public class Sensor : Java.Lang.Object
    {
        public SensorType Type { get; internal set; }
    }

    public class SensorEvent : Java.Lang.Object
    {
        public Sensor Sensor { get; internal set; }

        public IList<float> Values { get; internal set; }
    }

    public interface ISensorEventListener : IJavaObject
    {
        void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);

        void OnSensorChanged(SensorEvent e);
    }

    /// <summary>
    /// The device's sensors are plain: they exist, but report no readings.
    /// </summary>
    public class SensorManager : Java.Lang.Object
    {
        public Sensor GetDefaultSensor(SensorType type)
        {
            return new Sensor { Type = type };
        }

        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
        {
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener)
        {
        }

        /// <summary>
        /// Fails, leaving the matrix as it is, while gravity reads zero, as Android does; with no
        /// readings here it always does.
        /// </summary>
        public static bool GetRotationMatrix(float[] r, float[] i, float[] gravity, float[] geomagnetic)
        {
            return false;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageOverlayPermission = "android.settings.action.MANAGE_OVERLAY_PERMISSION";

        /// <summary>
        /// Whether the driver allowed the app to show over other apps.
        /// </summary>
        public static bool CanDrawOverlays(Context context)
        {
            return Device.Current.Permissions.IsGranted(ActionManageOverlayPermission);
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public double Latitude { get; internal set; }

        public double Longitude { get; internal set; }

        public float Accuracy { get; internal set; }

        public bool HasBearing { get; internal set; }

        public float Bearing { get; internal set; }

        /// <summary>
        /// Milliseconds since the Unix epoch.
        /// </summary>
        public long Time { get; internal set; }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
    }

    /// <summary>
    /// Delivers the device's fixes to the registered listeners on the main thread.
    /// </summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        private readonly List<ILocationListener> _listeners = new List<ILocationListener>();

        public bool IsProviderEnabled(string provider)
        {
            return provider == GpsProvider;
        }

        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            lock (_listeners)
            {
                _listeners.Add(listener);
            }
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (_listeners)
            {
                _listeners.Remove(listener);
            }
        }

        internal void Report(Location location)
        {
            ILocationListener[] listeners;
            lock (_listeners)
            {
                listeners = _listeners.ToArray();
            }

            foreach (var listener in listeners)
            {
                listener.OnLocationChanged(location);
            }
        }
    }
}
