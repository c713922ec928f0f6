/*
 * Android ILogger whose Log discards every message; GetThreadName returns the current Java
 * thread's name.
 */
using Java.Lang;
using RenleVio.Diagnostic;

namespace RenleVio.Droid.Diagnostic
{
    public class Logger : ILogger
    {
        public void Log(string tag, string message)
        {

        }

        private string GetThreadName()
        {
            return Java.Lang.Thread.CurrentThread().Name;
        }
    }
}
