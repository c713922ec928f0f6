using RenleVio.Presentation.Base;

namespace RenleVio.Presentation.Startup.SelectCity
{
    /// <summary>
    /// Closes ViewPage over SelectCityViewModel, so the page markup can name a non-generic root
    /// type.
    /// </summary>
    public class SelectCityBasePage : ViewPage<SelectCityViewModel>
    {
    }
}
