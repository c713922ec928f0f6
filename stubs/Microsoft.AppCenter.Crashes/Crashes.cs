// Stand-in for App Center's crash reporting service, which can't be had here: a handled error
// is written to the log (standard error) instead of being sent.

using System;

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Reports handled errors.
    /// </summary>
    public static class Crashes
    {
        public static void TrackError(Exception exception)
        {
            Console.Error.WriteLine("crashes: " + exception);
        }
    }
}
