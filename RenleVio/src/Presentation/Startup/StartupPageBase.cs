using RenleVio.Presentation.Base;

namespace RenleVio.Presentation.Startup
{
    /// <summary>
    /// Closes ViewPage over StartupViewModel, so the page markup can name a non-generic root type.
    /// </summary>
    public class StartupPageBase : ViewPage<StartupViewModel>
    {
    }
}
