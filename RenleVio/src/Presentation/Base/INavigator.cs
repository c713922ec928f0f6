using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base
{
    /// <summary>
    /// Page navigation contract: push a page with optional animation and removal of the previous
    /// page, pop one page, or return to the root.
    /// </summary>
    public interface INavigator
    {
        Task PushPageAsync(Page page);

        Task PushPageAsync(Page page, bool animated);

        Task PushPageAsync(Page page, bool animated, bool removePrevius);

        Task<Page> PopPageAsync(bool animated = true);

        Task PopToRootAsync(bool animated = true);
    }
}
