/*
 * Binds the menu page to MenuViewModel through the ViewPage base.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using RenleVio.Presentation.Base;
using RenleVio.Presentation.Base.Controls;

using FormsControls.Base;

namespace RenleVio.Presentation.Menu
{
    public class MenuPageBase : ViewPage<MenuViewModel> { }
}
