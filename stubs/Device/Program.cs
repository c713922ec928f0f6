// The Android host stand-in's launcher: installs the app from its assembly on the device and
// passes the driver's input, a line at a time from standard input, until "quit" or its end.
// Usage: Device --app PATH/RenleVio.Droid.dll [--sdk N] [--screen WxH] [--data DIR]
//        [--hosts "NAME,NAME=URL;..."] [--apps "PACKAGE=SCHEME,HOST;..."]

using System;
using System.IO;
using System.Runtime.Loader;

var app = Path.GetFullPath(args[Array.IndexOf(args, "--app") + 1]);
AssemblyLoadContext.Default.Resolving += (context, name) =>
{
    var path = Path.Combine(Path.GetDirectoryName(app), name.Name + ".dll");
    return File.Exists(path) ? context.LoadFromAssemblyPath(path) : null;
};

var device = new DeviceHost.Device(DeviceHost.DeviceSettings.Parse(args), Console.Out);
device.Launch(AssemblyLoadContext.Default.LoadFromAssemblyPath(app));
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected)
    {
        device.Print("input", line);
    }

    if (!device.Input(line))
    {
        break;
    }
}
