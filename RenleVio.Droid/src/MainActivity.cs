using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Annotations;
using Autofac;
using RenleVio.Container;
using RenleVio.Data;
using RenleVio.Domain.Gateways;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms.Platform.Android;
using Android.Webkit;
using Android.Widget;
using AlertDialog = Android.App.AlertDialog;

namespace RenleVio.Droid
{
    [Activity(Label = "@string/app_name", Icon = "@mipmap/ic_launcher", RoundIcon = "@mipmap/ic_launcher_round", Theme = "@style/MyTheme",
        MainLauncher = true, LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        private readonly object _locker = new object();
        private TaskCompletionSource<PermissionStatus> _runtimePermissionTcs;

        private UserSession _userSession;
        private IGeoLocationService _geoService;

        protected override void OnCreate(Bundle savedInstanceState) {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;


            base.OnCreate(savedInstanceState);

            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            Window.AddFlags(WindowManagerFlags.Secure);


            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                CookieSyncManager.CreateInstance(this);
            }

            global::Xamarin.Forms.Forms.SetFlags("FastRenderers_Experimental");
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            global::FormsControls.Droid.Main.Init(this);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

           
            LoadApplication(new App(new Setup()));

            using (var scope = AppContainer.Container.BeginLifetimeScope())
            {
                _userSession = scope.Resolve<UserSession>();
                _geoService = scope.Resolve<IGeoLocationService>();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            _backButtonPressed = false;

            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                CookieSyncManager.Instance.StartSync();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            if (!_userSession.IsBackgroundUpdatesEnabled)
            {
                _geoService.StopListiningForUpdates();
            }

            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                CookieSyncManager.Instance.StopSync();
            }
        }

        private bool _backButtonPressed;
        public override void OnBackPressed()
        {
            if (App.IsMainPage)
            {
                if (_backButtonPressed)
                {
                    Finish();
                }
                else
                {
                    _backButtonPressed = true;
                    Toast.MakeText(this, Resource.String.back_button_pressed_exit, ToastLength.Short).Show();
                    new Handler(Looper.MainLooper).PostDelayed(() =>
                    {
                        _backButtonPressed = false;
                    }, 5000);
                }
            }
            else
            {
                base.OnBackPressed();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (requestCode == BackgroundLocationPermissionRequestCode)
            {
                if (permissions.Length == 1 &&
                    permissions[0] == "android.permission.ACCESS_BACKGROUND_LOCATION")
                {
                    if (_runtimePermissionTcs?.Task.Status == System.Threading.Tasks.TaskStatus.Faulted)
                        return;

                    var status = grantResults[0] == Android.Content.PM.Permission.Granted
                        ? PermissionStatus.Granted
                        : PermissionStatus.Denied;

                    _runtimePermissionTcs?.TrySetResult(status);

                }
            }
        }

        private Action<int, Result, Intent> _resultCallback;

        public void StartActivity(Intent intent, int requestCode, Action<int, Result, Intent> resultCallback) {
            _resultCallback = resultCallback;
            StartActivityForResult(intent, requestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (_resultCallback != null) {
                _resultCallback(requestCode, resultCode, data);
                _resultCallback = null;
            }

            if (requestCode == ActionManageOverlayPermissionRequestCode)
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                    return;

                if (_runtimePermissionTcs.Task.Status == System.Threading.Tasks.TaskStatus.Faulted)
                    return;

                if (!Android.Provider.Settings.CanDrawOverlays(this))
                {
                    _runtimePermissionTcs.TrySetResult(PermissionStatus.Denied);
                }
                else
                {
                    _runtimePermissionTcs.TrySetResult(PermissionStatus.Granted);
                }
            }
        }

        private const int ActionManageOverlayPermissionRequestCode = 321;
        public System.Threading.Tasks.Task<PermissionStatus> RequestSystemAlertPermission()
        {
            if (_runtimePermissionTcs != null)
            {
                if (!_runtimePermissionTcs.Task.IsCompleted)
                {
                    _runtimePermissionTcs.SetCanceled();
                    _runtimePermissionTcs = null;
                }
            }

            _runtimePermissionTcs = new TaskCompletionSource<PermissionStatus>();

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var intent = new Intent(Android.Provider.Settings.ActionManageOverlayPermission,
                    Android.Net.Uri.Parse("package:" + PackageName));
                StartActivityForResult(intent, ActionManageOverlayPermissionRequestCode);
            }
            else
            {
                _runtimePermissionTcs.TrySetResult(PermissionStatus.Granted);
            }

            return _runtimePermissionTcs.Task;
        }

        private const int BackgroundLocationPermissionRequestCode = 567;
        [RequiresApi(Value = (int)BuildVersionCodes.Q)]
        public System.Threading.Tasks.Task<PermissionStatus> RequestBackgroundLocationPermission()
        {
            if (_runtimePermissionTcs != null)
            {
                if (!_runtimePermissionTcs.Task.IsCompleted)
                {
                    _runtimePermissionTcs.SetCanceled();
                    _runtimePermissionTcs = null;
                }
            }
            _runtimePermissionTcs = new TaskCompletionSource<PermissionStatus>();

            RequestPermissions(new string[] { "android.permission.ACCESS_BACKGROUND_LOCATION" }, BackgroundLocationPermissionRequestCode);

            return _runtimePermissionTcs.Task;
        }
    }
}
