/*
 * Serves the menu list from Akavache's per-user blob cache and fetches it from the API client when
 * it is absent or expired. The cookie last used is kept in UserCache, and a request with a
 * different cookie clears the cached list first, so a list fetched under one cookie is not served
 * for another. IsMenuItemsPersisted and InvalidateMenuItems work on the same single cache key.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Akavache;

using RenleVio.Data.Api;
using RenleVio.Data.Cache;
using RenleVio.Domain.Gateways;
using RenleVio.Domain.Models;

namespace RenleVio.Data.Services
{
    public class MenuService : IMenuService
    {
        private readonly ApiClient _apiClient;
        private readonly UserCache _userCache;

        public MenuService(ApiClient apiClient, UserCache userCache)
        {
            _apiClient = apiClient;
            _userCache = userCache;
        }

        public async Task<IList<MenuItem>> GetMenuItems(string domain, string cookie, string lang)
        {
            // A first call with a non-null cookie also lands here, because the stored cookie
            // starts as null.
            if (_userCache.Cookie != cookie)
            {
                await InvalidateMenuItems();
                _userCache.Cookie = cookie;
            }

            // Entries expire one day after they are written. The key does not include domain or
            // lang, so those two only shape a fresh fetch.
            return await BlobCache
                .UserAccount
                .GetOrFetchObject(Keys.MenuItems, () => _apiClient.GetMenuItemsAsync(domain, cookie, lang),
                    DateTimeOffset.Now.AddDays(1));
        }

        public async Task<bool> IsMenuItemsPersisted()
        {
            try
            {
                // The read throws when the key is missing, and any exception here is reported as
                // false.
                await BlobCache
                    .UserAccount
                    .GetObject<IList<MenuItem>>(Keys.MenuItems);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task InvalidateMenuItems()
        {
            await BlobCache
                .UserAccount
                .Invalidate(Keys.MenuItems);
        }

        private static class Keys
        {
            public const string MenuItems = "menuItems";
        }
    }
}
