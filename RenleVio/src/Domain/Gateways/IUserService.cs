using Plugin.Geolocator.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace RenleVio.Domain.Gateways
{
    /// <summary>
    /// Sends device positions and adds or removes the device token for notifications.
    /// CanSendOrRemoveDeviceToken reports whether those token calls can be made, and the optional
    /// cancellation token lets callers abort a pending request.
    /// </summary>
    public interface IUserService
    {
        Task<string> SendPosition(string domain, Position position, string cookie, CancellationToken? token = null);

        Task<string> SubscribeForNotifications(string platformType, CancellationToken? token = null);

        Task<string> UnsubscribeFromNotifications(string platformType, CancellationToken? token = null);

        bool CanSendOrRemoveDeviceToken();
    }
}
