using RenleVio.Domain.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenleVio.Domain.Gateways
{
    /// <summary>
    /// Fetches menu items for a domain, cookie and language, with a persisted copy that can be
    /// invalidated and checked.
    /// </summary>
    public interface IMenuService
    {
        Task<IList<MenuItem>> GetMenuItems(string domain, string cookie, string lang);

        Task InvalidateMenuItems();

        Task<bool> IsMenuItemsPersisted();
    }
}
