using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using DispatchServer;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace RenleVio.Tests
{
    /// <summary>
    /// Runs the app as the README's start command does: the dispatch server stand-in on a port of
    /// its own and the device stand-in in its own process, launched on a data folder that stays
    /// for the phone's later runs. The driver's input goes in a line at a time; what the device
    /// prints comes back.
    /// </summary>
    internal sealed class Phone : IAsyncDisposable
    {
        /// <summary>
        /// The first cold start's dialogs answered with the least: no overlay, location refused
        /// (when in use, then in the background).
        /// </summary>
        public static readonly string[] PickKyivAndRefuse =
            { "tap Киев", "tap Выбрать", "tap Отмена", "tap Принять", "deny", "tap Принять", "deny" };

        public static readonly string SignIn = "link https://kyiv.driver-portal.example/e/?lang=ru&androapp=2&login=driver1&password=1111";

        private readonly string _data = Path.Combine(Path.GetTempPath(), "renlevio-" + Guid.NewGuid().ToString("N"));
        private readonly int _port = GetFreePort();
        private WebApplication _server;

        private string Hosts => $"driver-api.example,*.driver-portal.example=http://127.0.0.1:{_port}";

        /// <summary>
        /// The device's data folder: the app's settings, cookies and files.
        /// </summary>
        public string DataFolder => _data;

        public static async Task<Phone> StartAsync(bool serverUp = true)
        {
            var phone = new Phone();
            if (serverUp)
            {
                await phone.StartServerAsync();
            }

            return phone;
        }

        /// <summary>
        /// Starts the dispatch server, or starts it anew with nothing kept.
        /// </summary>
        public async Task StartServerAsync()
        {
            if (_server != null)
            {
                await _server.StopAsync();
            }

            _server = DispatchHost.Build(new[] { "--port", _port.ToString() });
            await _server.StartAsync();
        }

        /// <summary>
        /// GET on the dispatch server, for its dispatcher endpoints.
        /// </summary>
        public async Task<string> DispatchAsync(string pathAndQuery)
        {
            using (var client = new HttpClient())
            {
                return await client.GetStringAsync($"http://127.0.0.1:{_port}/{pathAndQuery}");
            }
        }

        /// <summary>
        /// Launches the app and types each input line (or each of an array); an action runs once
        /// every line before it has been handled. Ends with quit and returns the device's output.
        /// </summary>
        public async Task<Output> RunAsync(string options, params object[] input)
        {
            var folder = AppContext.BaseDirectory;
            var start = new ProcessStartInfo("dotnet",
                $"\"{Path.Combine(folder, "Device.dll")}\" --app \"{Path.Combine(folder, "RenleVio.Droid.dll")}\" --data \"{_data}\" " +
                $"--hosts \"{Hosts}\" {options}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            var lines = new List<string>();
            using (var device = Process.Start(start))
            {
                device.OutputDataReceived += (sender, e) =>
                {
                    lock (lines)
                    {
                        lines.Add(e.Data);
                    }
                };
                device.BeginOutputReadLine();
                foreach (var item in input.SelectMany(item => item as string[] ?? new[] { item }).Append("quit"))
                {
                    if (item is Func<Task> action)
                    {
                        var marker = "wait 0." + lines.Count;
                        await device.StandardInput.WriteLineAsync(marker);
                        await device.StandardInput.FlushAsync();
                        await WaitAsync(() => lines.Contains("input: " + marker));
                        await action();
                        continue;
                    }

                    await device.StandardInput.WriteLineAsync((string)item);
                }

                await device.StandardInput.FlushAsync();
                if (!device.WaitForExit(120000))
                {
                    device.Kill();
                }

                device.WaitForExit();
            }

            lock (lines)
            {
                return new Output(lines.Where(line => line != null).ToList());
            }
        }

        /// <summary>
        /// The same phone in this process, for a test that takes the part of the app's own code.
        /// </summary>
        public DeviceHost.Device CreateDevice(TextWriter output)
        {
            return new DeviceHost.Device(DeviceHost.DeviceSettings.Parse(new[] { "--data", _data, "--hosts", Hosts }), output);
        }

        public async ValueTask DisposeAsync()
        {
            if (_server != null)
            {
                await _server.StopAsync();
            }

            Directory.Delete(_data, true);
        }

        private static int GetFreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static async Task WaitAsync(Func<bool> condition)
        {
            for (var waited = 0; !condition() && waited < 60000; waited += 50)
            {
                await Task.Delay(50);
            }
        }
    }

    /// <summary>
    /// What the device printed, a line an event.
    /// </summary>
    internal sealed class Output
    {
        public Output(IReadOnlyList<string> lines)
        {
            Lines = lines;
        }

        public IReadOnlyList<string> Lines { get; }

        /// <summary>
        /// The lines printed after the driver typed the given input (its first time).
        /// </summary>
        public Output After(string input)
        {
            var index = Lines.ToList().IndexOf("input: " + input);
            Assert.True(index >= 0, "No input " + input + " in:\n" + this);
            return new Output(Lines.Skip(index + 1).ToList());
        }

        /// <summary>
        /// The first line that starts with the given text, which must be there.
        /// </summary>
        public string First(string start)
        {
            var line = Lines.FirstOrDefault(candidate => candidate.StartsWith(start, StringComparison.Ordinal));
            Assert.True(line != null, "No line starting " + start + " in:\n" + this);
            return line;
        }

        public bool Has(string start)
        {
            return Lines.Any(line => line.StartsWith(start, StringComparison.Ordinal));
        }

        public override string ToString()
        {
            return string.Join("\n", Lines);
        }
    }
}
