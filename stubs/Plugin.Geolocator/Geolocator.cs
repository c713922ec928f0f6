// Stand-in for Xam.Plugin.Geolocator, which is not served here: positions and the Android
// geolocator, which listens to the device's GPS provider through Android's LocationManager.

using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Metres.
        /// </summary>
        public double Accuracy { get; set; }

        /// <summary>
        /// Degrees from north; 0 when the fix has no bearing.
        /// </summary>
        public double Heading { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }

    public class PositionErrorEventArgs : EventArgs
    {
    }

    public interface IGeolocator
    {
        event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>
        /// Raised when the provider fails; the device's provider never does.
        /// </summary>
        event EventHandler<PositionErrorEventArgs> PositionError;

        double DesiredAccuracy { get; set; }

        bool IsGeolocationEnabled { get; }

        bool IsListening { get; }

        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false);

        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        private static readonly Lazy<IGeolocator> Implementation = new Lazy<IGeolocator>(() => new GeolocatorImplementation());

        public static IGeolocator Current => Implementation.Value;
    }

    /// <summary>
    /// Reports each fix of the GPS provider while listening.
    /// </summary>
    public class GeolocatorImplementation : IGeolocator
    {
        private readonly LocationManager _manager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
        private Listener _listener;

        public event EventHandler<PositionEventArgs> PositionChanged;

#pragma warning disable CS0067
        public event EventHandler<PositionErrorEventArgs> PositionError;
#pragma warning restore CS0067

        public double DesiredAccuracy { get; set; } = 100;

        public bool IsGeolocationEnabled => _manager.IsProviderEnabled(LocationManager.GpsProvider);

        public bool IsListening => _listener != null;

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false)
        {
            if (IsListening)
            {
                return Task.FromResult(false);
            }

            _listener = new Listener(this);
            _manager.RequestLocationUpdates(LocationManager.GpsProvider, (long)minimumTime.TotalMilliseconds,
                (float)minimumDistance, _listener);
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            if (!IsListening)
            {
                return Task.FromResult(false);
            }

            _manager.RemoveUpdates(_listener);
            _listener = null;
            return Task.FromResult(true);
        }

        private class Listener : Java.Lang.Object, ILocationListener
        {
            private readonly GeolocatorImplementation _geolocator;

            public Listener(GeolocatorImplementation geolocator)
            {
                _geolocator = geolocator;
            }

            public void OnLocationChanged(Location location)
            {
                _geolocator.PositionChanged?.Invoke(_geolocator, new PositionEventArgs(new Position
                {
                    Latitude = location.Latitude,
                    Longitude = location.Longitude,
                    Accuracy = location.Accuracy,
                    Heading = location.HasBearing ? location.Bearing : 0,
                    Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(location.Time)
                }));
            }
        }
    }
}
