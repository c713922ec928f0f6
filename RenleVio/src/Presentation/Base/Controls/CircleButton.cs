using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Controls
{
    /// <summary>
    /// A button the platform draws round.
    /// </summary>
    public class CircleButton : Button
    {
    }
}
