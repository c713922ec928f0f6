// Part of the Android host stand-in: the phone. It launches the app as Android does, drives the
// activity's and services' lifecycles, answers for the system (permissions, settings screens,
// other apps, the camera, Firebase), takes the driver's input a line at a time and prints what a
// driver would see, one line an event.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.Webkit;
using Firebase.Iid;
using Firebase.Messaging;
using Xamarin.Forms.Platform.Android;

namespace DeviceHost
{
    public class Device
    {
        private const string InstanceIdEvent = "com.google.firebase.INSTANCE_ID_EVENT";
        private const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        private readonly TextWriter _output;
        private readonly Looper _looper;
        private readonly Dictionary<Type, Service> _services = new Dictionary<Type, Service>();
        private readonly Queue<Action<bool>> _answers = new Queue<Action<bool>>();
        private readonly SensorManager _sensorManager = new SensorManager();
        private Activity _activity;
        private bool _resumed;
        private bool _stopped;
        private string _lastScreen;
        private int _startId;

        /// <summary>
        /// Points the process's app data folder (LocalApplicationData) at the device's data folder,
        /// as Android gives each app its own, and starts the main looper.
        /// </summary>
        public Device(DeviceSettings settings, TextWriter output)
        {
            Current = this;
            Settings = settings;
            _output = output;
            Directory.CreateDirectory(Path.Combine(settings.DataFolder, "files"));
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(settings.DataFolder, "files"));
            Permissions = new PermissionStore(settings.DataFolder);
            CookieManager = CookieManager.Load();
            _looper = Looper.StartMain();
        }

        public static Device Current { get; private set; }

        public DeviceSettings Settings { get; }

        internal AppPackage Package { get; private set; }

        internal PermissionStore Permissions { get; }

        internal NotificationCenter Notifications { get; } = new NotificationCenter();

        internal CookieManager CookieManager { get; }

        internal LocationManager Location { get; } = new LocationManager();

        internal bool Rotated { get; private set; }

        internal DisplayMetrics DisplayMetrics => new DisplayMetrics
        {
            Density = 2,
            WidthPixels = Settings.WidthDp * 2,
            HeightPixels = Settings.HeightDp * 2
        };

        internal Platform Platform => (_resumed ? _activity as FormsAppCompatActivity : null)?.Platform;

        public void Print(string kind, string text)
        {
            lock (_output)
            {
                _output.WriteLine(kind + ": " + text);
                _output.Flush();
            }
        }

        public void Post(Action action)
        {
            _looper.Post(action);
        }

        /// <summary>
        /// Runs the action on the main thread and waits until the device is quiet again.
        /// </summary>
        public void Run(Action action)
        {
            RunOnMain(action);
            Settle();
        }

        /// <summary>
        /// Installs the app from its assembly and starts it from its icon.
        /// </summary>
        public void Launch(Assembly app)
        {
            Package = AppPackage.Load(app);
            Run(() =>
            {
                var type = Package.ApplicationType;
                var application = (Application)Activator.CreateInstance(type, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                Application.Context = application;
                Print("app", type.Name + ".OnCreate");
                application.OnCreate();
                BringToFront();
            });
        }

        /// <summary>
        /// Handles one line of the driver's input; false when the driver quits.
        /// </summary>
        public bool Input(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "":
                    return true;
                case "quit":
                    _looper.Quit();
                    return false;
                case "tap":
                    RunOnMain(() => WithPlatform(platform => platform.Tap(argument)));
                    break;
                case "back":
                case "launch":
                    // Leaving a settings screen or a permission prompt that waits for its answer
                    // refuses it, as on Android.
                    if (_answers.Count > 0)
                    {
                        Answer(false);
                        break;
                    }

                    RunOnMain(() =>
                    {
                        if (parts[0] == "back" && _activity != null && _resumed)
                        {
                            _activity.OnBackPressed();
                        }
                        else
                        {
                            BringToFront();
                        }
                    });
                    break;
                case "home":
                    RunOnMain(() => Stop());
                    break;
                case "allow":
                case "deny":
                    Answer(parts[0] == "allow");
                    break;
                case "link":
                    RunOnMain(() => WithWebView(webView => webView.FollowLink(argument)));
                    break;
                case "upload":
                    RunOnMain(() => WithWebView(webView => webView.ChooseFile()));
                    break;
                case "js":
                    CallJavascriptInterface(argument);
                    break;
                case "gps":
                    var values = argument.Split(' ').Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray();
                    RunOnMain(() => Location.Report(new Location
                    {
                        Latitude = values[0],
                        Longitude = values[1],
                        Accuracy = (float)values[2],
                        HasBearing = values.Length > 3,
                        Bearing = values.Length > 3 ? (float)values[3] : 0,
                        Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
                    }));
                    break;
                case "token":
                    RunOnMain(() => RunFirebaseService(InstanceIdEvent, service =>
                    {
                        FirebaseInstanceId.Instance.Token = argument;
                        ((FirebaseInstanceIdService)service).OnTokenRefresh();
                    }));
                    break;
                case "push":
                    var data = argument.Split(';').Select(pair => pair.Split(new[] { '=' }, 2))
                        .ToDictionary(pair => pair[0].Trim(), pair => pair.Length > 1 ? pair[1].Trim() : string.Empty);
                    RunOnMain(() => RunFirebaseService(MessagingEvent, service =>
                        ((FirebaseMessagingService)service).OnMessageReceived(new RemoteMessage(data))));
                    break;
                case "rotate":
                    RunOnMain(() =>
                    {
                        Rotated = !Rotated;
                        (Settings.WidthDp, Settings.HeightDp) = (Settings.HeightDp, Settings.WidthDp);
                    });
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument, CultureInfo.InvariantCulture)));
                    break;
                case "screen":
                    _lastScreen = null;
                    break;
                default:
                    Print("device", "unknown input: " + line);
                    return true;
            }

            Settle();
            return true;
        }

        /// <summary>
        /// Prints the screen when it differs from the one last printed.
        /// </summary>
        internal void ShowScreen(string screen)
        {
            if (screen != null && screen != _lastScreen)
            {
                _lastScreen = screen;
                Print("screen", screen);
            }
        }

        internal Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case "window":
                    return new WindowManager();
                case "sensor":
                    return _sensorManager;
                case Context.LocationService:
                    return Location;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The app's own activity comes to the front; the camera, the overlay settings screen and
        /// other apps open over it. An intent no app opens fails as on Android.
        /// </summary>
        internal void StartActivity(Intent intent, Activity caller, int requestCode)
        {
            if (intent.Component != null)
            {
                // From Android 10 on, an app in the background may open its activity only when it
                // may draw over other apps.
                if (caller == null && _stopped && Settings.SdkInt >= 29
                    && !Permissions.IsGranted(Android.Provider.Settings.ActionManageOverlayPermission))
                {
                    Print("app", "start from the background blocked: " + intent.Component.Name);
                    return;
                }

                Post(BringToFront);
                return;
            }

            if (intent.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                var photo = AndroidX.Core.Content.FileProvider.GetPath((Android.Net.Uri)intent.Extras[Android.Provider.MediaStore.ExtraOutput]);
                File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                Print("intent", intent.Action + " -> camera, photo saved to " + photo);
                Post(() =>
                {
                    Stop();
                    Start(() => caller.PerformActivityResult(requestCode, Result.Ok, null));
                });
                return;
            }

            if (intent.Action == Android.Provider.Settings.ActionManageOverlayPermission)
            {
                Print("settings", intent.Action + " " + intent.Data + " (allow or deny)");
                Post(() => Stop());
                _answers.Enqueue(granted =>
                {
                    Permissions.Answer(new[] { intent.Action }, granted);
                    Start(() => caller.PerformActivityResult(requestCode, Result.Canceled, null));
                });
                return;
            }

            var app = FindApp(intent);
            var extras = string.Concat(intent.Extras.Select(extra => " " + extra.Key + "=" + extra.Value));
            Print("intent", intent.Action + (intent.Data == null ? "" : " " + intent.Data)
                + (intent.Package == null ? "" : " package " + intent.Package)
                + (intent.Type == null ? "" : " type " + intent.Type) + extras
                + (app == null ? " -> no app handles it" : " -> " + app));
            if (app == null)
            {
                throw new ActivityNotFoundException("No Activity found to handle " + intent.Action + " " + intent.Data);
            }

            Post(() => Stop());
        }

        /// <summary>
        /// The installed app that opens the intent: the named package, else one that opens the
        /// address's host, else one that opens its scheme.
        /// </summary>
        internal string FindApp(Intent intent)
        {
            var apps = Settings.Apps.Where(app => intent.Package == null || app.Package == intent.Package).ToList();
            if (intent.Data == null)
            {
                return intent.Package == null ? null : apps.FirstOrDefault().Package;
            }

            var host = intent.Data.Authority;
            return apps.FirstOrDefault(app => host != null && app.Opens.Contains(host)).Package
                ?? apps.FirstOrDefault(app => app.Opens.Contains(intent.Data.Scheme)).Package;
        }

        internal void StartService(Intent intent)
        {
            Post(() =>
            {
                if (!_services.TryGetValue(intent.Component, out var service))
                {
                    service = CreateService(intent.Component);
                }

                Print("service", intent.Component.Name + " started");
                service.OnStartCommand(intent, 0, ++_startId);
            });
        }

        internal bool StopService(Intent intent)
        {
            lock (_services)
            {
                if (!_services.ContainsKey(intent.Component))
                {
                    return false;
                }
            }

            Post(() =>
            {
                Service service;
                lock (_services)
                {
                    if (!_services.TryGetValue(intent.Component, out service))
                    {
                        return;
                    }

                    _services.Remove(intent.Component);
                }

                Print("service", intent.Component.Name + " destroyed");
                service.OnDestroy();
            });
            return true;
        }

        /// <summary>
        /// Shows Android's permission dialog over the activity for the permissions not yet granted
        /// and reports the driver's answer to the activity.
        /// </summary>
        internal void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            void Report()
            {
                activity.OnRequestPermissionsResult(requestCode, permissions, permissions
                    .Select(permission => Permissions.IsGranted(permission) ? Permission.Granted : Permission.Denied)
                    .ToArray());
            }

            var missing = permissions.Where(permission => !Permissions.IsGranted(permission)).ToArray();
            if (missing.Length == 0)
            {
                Post(Report);
                return;
            }

            Print("permission", string.Join(", ", missing) + " (allow or deny)");
            Post(Pause);
            _answers.Enqueue(granted =>
            {
                Permissions.Answer(missing, granted);
                Report();
                Resume();
            });
        }

        internal void FinishActivity(Activity activity)
        {
            Post(() =>
            {
                if (_activity != activity)
                {
                    return;
                }

                Stop();
                Print("app", activity.GetType().Name + ".OnDestroy");
                activity.PerformDestroy();
                _activity = null;
            });
        }

        /// <summary>
        /// Waits until the main thread has nothing due soon and no request is on the network for a
        /// while, then prints the screen if it changed.
        /// </summary>
        internal void Settle()
        {
            var total = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (total.Elapsed < TimeSpan.FromSeconds(30) && quiet.ElapsedMilliseconds < 400)
            {
                Thread.Sleep(20);
                if (!_looper.IsQuiet(100) || Network.Busy)
                {
                    quiet.Restart();
                }
            }

            RunOnMain(() => ShowScreen(Platform?.Describe()));
        }

        private void RunOnMain(Action action)
        {
            if (Thread.CurrentThread == _looper.Thread)
            {
                action();
                return;
            }

            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        private void WithPlatform(Action<Platform> action)
        {
            if (Platform == null)
            {
                Print("device", "the app is not in front");
                return;
            }

            action(Platform);
        }

        private void WithWebView(Action<WebView> action)
        {
            WithPlatform(platform =>
            {
                var webView = platform.FindWebView();
                if (webView == null)
                {
                    Print("device", "no web page on the screen");
                    return;
                }

                action(webView);
            });
        }

        /// <summary>
        /// The page's script calls OBJECT.METHOD with one text argument, on the JavaBridge thread as
        /// on Android.
        /// </summary>
        private void CallJavascriptInterface(string argument)
        {
            var parts = argument.Split(new[] { ' ' }, 2);
            var names = parts[0].Split('.');
            Java.Lang.Object target = null;
            MethodInfo method = null;
            RunOnMain(() => WithWebView(webView =>
            {
                target = webView.GetJavascriptInterface(names[0]);
                method = target?.GetType().GetMethods().FirstOrDefault(candidate =>
                    candidate.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == names.Last());
                if (method == null)
                {
                    Print("device", "the page has no " + parts[0]);
                }
            }));
            if (method == null)
            {
                return;
            }

            var bridge = new Thread(() =>
            {
                try
                {
                    method.Invoke(target, new object[] { parts.Length > 1 ? parts[1] : null });
                }
                catch (TargetInvocationException e)
                {
                    Print("web", "script error: " + e.InnerException?.Message);
                }
            }) { Name = "JavaBridge" };
            bridge.Start();
            bridge.Join();
        }

        private void Answer(bool granted)
        {
            if (_answers.Count == 0)
            {
                Print("device", "nothing to answer");
                return;
            }

            var answer = _answers.Dequeue();
            RunOnMain(() => answer(granted));
        }

        private void RunFirebaseService(string action, Action<Service> handle)
        {
            var type = Package.FindService(action);
            var service = CreateService(type);
            handle(service);
            lock (_services)
            {
                _services.Remove(type);
            }

            Print("service", type.Name + " destroyed");
            service.OnDestroy();
        }

        private Service CreateService(Type type)
        {
            var service = (Service)Activator.CreateInstance(type);
            lock (_services)
            {
                _services[type] = service;
            }

            Print("service", type.Name + " created");
            service.OnCreate();
            return service;
        }

        /// <summary>
        /// Creates the launcher activity, or brings the existing one back from the background.
        /// </summary>
        private void BringToFront()
        {
            if (_activity == null)
            {
                _activity = (Activity)Activator.CreateInstance(Package.LauncherActivity);
                _stopped = true;
                Step("OnCreate", _activity.PerformCreate);
            }

            Start(null);
        }

        /// <summary>
        /// Starts and resumes the activity; a result for it arrives between the two, as on Android.
        /// </summary>
        private void Start(Action deliverResult)
        {
            if (_activity == null || !_stopped)
            {
                return;
            }

            _stopped = false;
            Step("OnStart", _activity.PerformStart);
            deliverResult?.Invoke();
            Resume();
        }

        private void Resume()
        {
            if (_activity != null && !_stopped && !_resumed)
            {
                _resumed = true;
                Step("OnResume", _activity.PerformResume);
            }
        }

        private void Pause()
        {
            if (_resumed)
            {
                _resumed = false;
                Step("OnPause", _activity.PerformPause);
            }
        }

        private void Stop()
        {
            Pause();
            if (_activity != null && !_stopped)
            {
                _stopped = true;
                Step("OnStop", _activity.PerformStop);
            }
        }

        private void Step(string name, Action action)
        {
            Print("app", _activity.GetType().Name + "." + name);
            action();
        }

        private class WindowManager : Java.Lang.Object, Android.Views.IWindowManager
        {
            public Android.Views.Display DefaultDisplay { get; } = new Android.Views.Display();
        }
    }
}
