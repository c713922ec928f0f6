// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android), which needs the
// real Android: the platform services the shared Xamarin.Forms code runs on, here on the
// device's main looper and screen.

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Sets the platform services and registers the renderers the assemblies export.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.Registered.Register(typeof(WebView), typeof(WebViewRenderer));
            Registrar.Registered.Register(typeof(ListView), typeof(ListViewRenderer));
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        public static void SetFlags(params string[] flags)
        {
            Device.SetFlags(flags);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidDeviceInfo : DeviceInfo
    {
        private static DeviceHost.DeviceSettings Settings => DeviceHost.Device.Current.Settings;

        public override Size PixelScreenSize => new Size(Settings.WidthDp * ScalingFactor, Settings.HeightDp * ScalingFactor);

        public override Size ScaledScreenSize => new Size(Settings.WidthDp, Settings.HeightDp);

        public override double ScalingFactor => DeviceHost.Device.Current.DisplayMetrics.Density;
    }

    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Xamarin.Forms' hooks into the platform: the main thread, timers and native sizes.
    /// </summary>
    internal class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => Thread.CurrentThread != global::Android.OS.Looper.MainLooper.Thread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            DeviceHost.Device.Current.Post(action);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var handler = new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper);
            void Tick()
            {
                if (callback())
                {
                    handler.PostDelayed(Tick, (long)interval.TotalMilliseconds);
                }
            }

            handler.PostDelayed(Tick, (long)interval.TotalMilliseconds);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Android's text sizes in dp.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("The app loads no images from the network.");
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("The app keeps no isolated storage.");
        }

        public Ticker CreateTicker()
        {
            throw new NotSupportedException("The app runs no animations.");
        }

        public void OpenUriAction(Uri uri)
        {
            throw new NotSupportedException("The app opens addresses through Android's intents.");
        }

        public void QuitApplication()
        {
            throw new NotSupportedException("Android apps don't quit themselves.");
        }

        /// <summary>
        /// What the native views would measure: text by its length and font size, fixed sizes for
        /// icons and spinners, the list by its rows.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double TextWidth(string text, double fontSize) => (text ?? string.Empty).Length * (fontSize > 0 ? fontSize : 14) * 0.55;
            double LineHeight(double fontSize) => (fontSize > 0 ? fontSize : 14) * 1.3;

            switch (view)
            {
                case Label label:
                    return new SizeRequest(new Size(Math.Min(TextWidth(label.Text, label.FontSize), widthConstraint),
                        LineHeight(label.FontSize)));
                case Button button:
                    return new SizeRequest(new Size(Math.Max(TextWidth(button.Text, button.FontSize) + 32, 48), 48));
                case ProgressBar _:
                    return new SizeRequest(new Size(widthConstraint, 4));
                case ListView list:
                    var rows = list.ItemsSource?.Cast<object>().Count() ?? 0;
                    return new SizeRequest(new Size(widthConstraint, rows * (list.RowHeight > 0 ? list.RowHeight : 48)));
                default:
                    return new SizeRequest(new Size(48, 48));
            }
        }
    }
}
