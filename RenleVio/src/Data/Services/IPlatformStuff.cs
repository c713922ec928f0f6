using Plugin.Permissions.Abstractions;
using System.Threading.Tasks;

namespace RenleVio.Data.Services
{
    public enum DeviceOrientation
    {
        Undefined,
        Landscape,
        Portrait
    }

    /// <summary>
    /// Platform-specific services implemented separately on each target OS.
    /// </summary>
    public interface IPlatformStuff
    {
        string GetPlatformType();

        string GetPlatformLanguageCode();

        string GetPlatformLocale();

        DeviceOrientation GetCurrentOrientation();

        ScreenSize GetSrceenSize();

        void OpenApp(string url);

        /// <summary>
        /// Return current app version
        /// </summary>
        /// <returns></returns>
        string GetVersion();

        /// <summary>
        /// Checks the permission for android app overlay
        /// </summary>
        /// <returns>The android overlay permission.</returns>
        Task<PermissionStatus> CheckAndroidOverlayPermission();

        /// <summary>
        /// Requests the permission for android app overlay
        /// </summary>
        /// <returns>The android overlay permission.</returns>
        Task<PermissionStatus> RequestAndroidManageOverlayPermission();

        /// <summary>
        /// Results use the Plugin.Permissions status, so callers must handle Denied and Unknown as
        /// well as Granted.
        /// </summary>
        Task<PermissionStatus> RequestAndroidBackgroundLocationPermission();

        /// <summary>
        /// Lets callers branch for Android 11 or later, for example before asking for background
        /// location.
        /// </summary>
        bool IsAtLeastAndroidR();
    }
}
