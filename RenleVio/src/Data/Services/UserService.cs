/*
 * Forwards position updates and notification subscription calls to the API client. Subscribe and
 * unsubscribe gather their own inputs: the domain from UserSession, the cookie that ICookieService
 * holds for that domain, and the device token from UserCache, so callers pass only the platform
 * type. CanSendOrRemoveDeviceToken reports whether the cached inputs those two calls need are
 * present.
 */
using RenleVio.Data.Api;
using RenleVio.Data.Cache;
using RenleVio.Domain.Gateways;

using System.Threading;
using System.Threading.Tasks;

using Plugin.Geolocator.Abstractions;

namespace RenleVio.Data.Services
{
    public class UserService : IUserService
    {
        private readonly ApiClient _apiClient;
        private readonly UserCache _userCache;
        private readonly UserSession _userSession;
        private readonly ICookieService _cookieService;

        public UserService(ApiClient apiClient, UserCache userCache, UserSession userSession, ICookieService cookieService)
        {
            _apiClient = apiClient;
            _userCache = userCache;
            _userSession = userSession;
            _cookieService = cookieService;
        }

        public async Task<string> SendPosition(string domain, Position position, string cookie, CancellationToken? token = null)
        {
            // Unlike the subscription methods, this one takes domain and cookie from the caller
            // and passes the cancellation token through.
            return await _apiClient.SendPositionAsync(domain, position, cookie, token);
        }

        public async Task<string> SubscribeForNotifications(string platformType, CancellationToken? token = null)
        {
            var domain = _userSession.Domain;
            var cookie = _cookieService.GetCookie(domain);
            var deviceToken = _userCache.DeviceToken;

            return await _apiClient.SubscribeForNotificationsAsync(domain, deviceToken, cookie, platformType);
        }

        public async Task<string> UnsubscribeFromNotifications(string platformType, CancellationToken? token = null)
        {
            var domain = _userSession.Domain;
            var cookie = _cookieService.GetCookie(domain);
            var deviceToken = _userCache.DeviceToken;

            return await _apiClient.UnsubscribeFromNotificationsAsync(domain, deviceToken, cookie, platformType);
        }

        public bool CanSendOrRemoveDeviceToken()
        {
            // UserSession.Domain falls back to a default host when no city domain is set, so it is
            // never null and the result turns on the device token alone.
            return _userCache.DeviceToken != null && _userSession.Domain != null;
        }
    }
}
