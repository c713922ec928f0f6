/*
 * Gives the home page a base class bound to HomeViewModel through ViewPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using RenleVio.Presentation.Base;

namespace RenleVio.Presentation.Home
{
    public class HomePageBase : ViewPage<HomeViewModel>
    {
    }
}
