using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using RenleVio.Resx;

namespace RenleVio.Utils
{
    /// <summary>
    /// Checks runtime permissions and asks the driver for missing ones.
    /// </summary>
    public class EasyPermissions
    {
        public async Task<bool> IsGranted<T>() where T : BasePermission, new()
        {
            return await CrossPermissions.Current.CheckPermissionStatusAsync<T>() == PermissionStatus.Granted;
        }

        /// <summary>
        /// Asks for the permission unless it is granted. The rationale is shown first when the
        /// system advises it, after an earlier refusal; the denied message, when given, follows a
        /// refusal.
        /// </summary>
        public async Task<bool> CheckAndRequestPermission<T>(Permission permission, string rationale,
            string denied = null) where T : BasePermission, new()
        {
            if (await IsGranted<T>())
            {
                return true;
            }

            if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission))
            {
                await EasyDialog.ShowWarningDialog(rationale, AppResources.Accept);
            }

            var isGranted = await CrossPermissions.Current.RequestPermissionAsync<T>() == PermissionStatus.Granted;
            if (!isGranted && denied != null)
            {
                await EasyDialog.ShowWarningDialog(denied, AppResources.Accept);
            }

            return isGranted;
        }
    }
}
