using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenleVio.Utils
{
    /// <summary>
    /// Alerts shown over the app's main page; each task ends when the driver answers.
    /// </summary>
    public static class EasyDialog
    {
        public static Task ShowDialog(string title, string message, string accept)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, accept);
        }

        public static Task ShowWarningDialog(string message, string accept)
        {
            return ShowDialog(string.Empty, message, accept);
        }

        /// <summary>
        /// True when the driver confirms, false when the driver cancels.
        /// </summary>
        public static Task<bool> ShowWarningDialog(string message, string cancel, string confirm)
        {
            return Application.Current.MainPage.DisplayAlert(string.Empty, message, confirm, cancel);
        }
    }
}
