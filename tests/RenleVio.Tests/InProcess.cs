using System;
using System.IO;
using Xunit;

namespace RenleVio.Tests
{
    /// <summary>
    /// Tests that run the app's code in this process share its statics (Xamarin.Forms, the app
    /// data folder), so they run one at a time.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class InProcess
    {
        public const string Name = "in-process";

        /// <summary>
        /// Points the app data folder at a new empty folder, as a fresh install.
        /// </summary>
        public static void UseDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "renlevio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }
    }
}
