// Stand-in for Plugin.Permissions, which is not served here: the permission kinds and statuses,
// and the Android implementation, which checks and requests Android's runtime permissions
// through the activity in front.

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Plugin.CurrentActivity;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        LocationAlways,
        LocationWhenInUse,
        Phone
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new();

        Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new();

        /// <summary>
        /// True when the driver refused the permission before and Android advises explaining it.
        /// </summary>
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
    }
}

namespace Plugin.Permissions
{
    /// <summary>
    /// A permission kind and the Android permissions it stands for.
    /// </summary>
    public abstract class BasePermission
    {
        protected BasePermission(Permission permission)
        {
            Permission = permission;
        }

        public Permission Permission { get; }
    }

    public class CameraPermission : BasePermission
    {
        public CameraPermission() : base(Permission.Camera)
        {
        }
    }

    public class PhonePermission : BasePermission
    {
        public PhonePermission() : base(Permission.Phone)
        {
        }
    }

    public class LocationWhenInUsePermission : BasePermission
    {
        public LocationWhenInUsePermission() : base(Permission.LocationWhenInUse)
        {
        }
    }

    public class LocationAlwaysPermission : BasePermission
    {
        public LocationAlwaysPermission() : base(Permission.LocationAlways)
        {
        }
    }

    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        private const int RequestCode = 25;
        private readonly object _locker = new object();
        private TaskCompletionSource<PermissionStatus> _request;

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            return Task.FromResult(GetNames(new T().Permission)
                .All(name => activity.CheckSelfPermission(name) == Android.Content.PM.Permission.Granted)
                    ? PermissionStatus.Granted
                    : PermissionStatus.Denied);
        }

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            lock (_locker)
            {
                _request = new TaskCompletionSource<PermissionStatus>();
                CrossCurrentActivity.Current.Activity.RequestPermissions(GetNames(new T().Permission).ToArray(), RequestCode);
                return _request.Task;
            }
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            var activity = CrossCurrentActivity.Current.Activity;
            return Task.FromResult(GetNames(permission).Any(activity.ShouldShowRequestPermissionRationale));
        }

        /// <summary>
        /// The activity passes Android's answers on here; answers to its own requests are ignored.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode != RequestCode)
            {
                return;
            }

            lock (_locker)
            {
                _request?.TrySetResult(grantResults.All(result => result == Android.Content.PM.Permission.Granted)
                    ? PermissionStatus.Granted
                    : PermissionStatus.Denied);
            }
        }

        /// <summary>
        /// Background location belongs to "always" from Android 10 on.
        /// </summary>
        private static IEnumerable<string> GetNames(Permission permission)
        {
            switch (permission)
            {
                case Permission.Camera:
                    return new[] { "android.permission.CAMERA" };
                case Permission.Phone:
                    return new[] { "android.permission.CALL_PHONE" };
                case Permission.LocationAlways when (int)Build.VERSION.SdkInt >= 29:
                    return new[] { "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION",
                        "android.permission.ACCESS_BACKGROUND_LOCATION" };
                default:
                    return new[] { "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION" };
            }
        }
    }
}
