/*
 * Drives a home screen built around a web view: it picks the start address, tracks loading
 * progress, reacts to each finished navigation and opens the menu page. Navigation events from the
 * view arrive through the bound commands. The view model talks back to the view only through
 * MessagingCenter messages (WebViewLoadUrl, WebViewReload, OrientationChanged) sent with this
 * instance as sender. Whether the finished page is the login page decides whether cookies and the
 * notification subscription are dropped or set up. UserSession carries state shared across calls
 * and screens, such as the cold-start, permission, navigation and last-visited values.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using RenleVio.Data;
using RenleVio.Data.Cache;
using RenleVio.Data.Services;
using RenleVio.Domain.Gateways;
using RenleVio.Presentation.Base;
using RenleVio.Presentation.Menu;
using RenleVio.Resx;
using RenleVio.Utils;
using Microsoft.AppCenter.Crashes;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace RenleVio.Presentation.Home
{
    public class HomeViewModel : IViewModel, INotifyPropertyChanged
    {
        private readonly INavigator _navigator;
        private readonly IPlatformStuff _platformStuff;
        private readonly UserSession _session;
        private readonly IUserService _userService;
        private readonly WebViewService _webViewService;
        private readonly IGeoLocationService _geoService;
        private readonly ICookieService _cookieService;
        private readonly UserCache _userCache;
        private readonly EasyPermissions _permissions;

        /// <summary>
        /// Recomputed from the session's domain and language each time the menu asks for a web view
        /// reload.
        /// </summary>
        private string _homeUrl;
        /// <summary>
        /// Blocks repeated menu taps from pushing several menu pages; it is cleared only in
        /// OnMenuItemSelected.
        /// </summary>
        private bool _navigationRequested;
        /// <summary>
        /// Whether the previously finished page was the login page; a change from true to false
        /// marks a completed login.
        /// </summary>
        private bool _isLoginPage;

        private string _url;
        private string _backgroundGeoButtonImageSource;
        private bool _isLoading;
        private double _progress;
        private Thickness _rootPadding;
        private bool _menuAvailable;
        private int _webViewTextZoom;
        private MenuPage _menuPage;
        /// <summary>
        /// Replaced with a new source on every unsubscribe, so only subscriptions started before
        /// that moment see the cancellation.
        /// </summary>
        private CancellationTokenSource _subscriptionCancellation = new CancellationTokenSource();
        /// <summary>
        /// Owned by the current iOS progress animation; a new navigation cancels it before starting
        /// another.
        /// </summary>
        private CancellationTokenSource _iosIndicatorCancellation;

        public HomeViewModel(UserSession session, WebViewService webViewService, IUserService userService,
            IPlatformStuff platformStuff, INavigator navigator, IGeoLocationService geoLocationService,
            ICookieService cookieService, UserCache userCache, EasyPermissions easyPermissions)
        {
            _session = session;
            _platformStuff = platformStuff;
            _navigator = navigator;
            _webViewService = webViewService;
            _geoService = geoLocationService;
            _cookieService = cookieService;
            _userService = userService;
            _userCache = userCache;
            _permissions = easyPermissions;

            // The button image follows the persisted background-update flag from the first render.
            BackgroundGeoButtonImageSource = _session.IsBackgroundUpdatesEnabled ? "locationon" : "locationoff";

            MenuAvailable = true;
            WebViewTextZoom = (int) _session.SelectedWebViewTextZoom;

            WebViewStartLoadingCommand = new Command<string>(OnWebViewStartNavigation);
            WebViewFinishLoadingCommand = new Command<string>(OnWebViewFinishNavigation);
            WebViewProgressChangedCommand = new Command<int>(OnWebViewProgressChanged);
            ToHomeCommand = new Command(OnHomeClicked);
            RefreshCommand = new Command(OnRefresh);
            SwitchGeolocationStatusCommand = new Command(OnSwitchGeolocationClicked);
            MenuButtonCommand = new Command(OnMenuButtonClicked);
            OpenNavigatorCommand = new Command<string>(OnOpenNavigatorClicked);

            UpdateRootPaddings();
            _homeUrl = _webViewService.GetHomeUrl(_session.Domain, _session.SelectedLang.GetCode());
            var loginUrl = _webViewService.GetLoginUrl(_session.Domain, _session.SelectedLang.GetCode());

            // Cached raw cookies are pushed back into the Android cookie store before Url is set,
            // so the first page load can carry the earlier session.
            if (Device.RuntimePlatform == "Android")
            {
                if (!string.IsNullOrEmpty(_userCache.RawCookies))
                {
                    _cookieService.SetCookie(_session.Domain, _userCache.RawCookies);
                }
            }

            // Falls back to the login page when no address was stored by an earlier finished
            // navigation.
            Url = _session.LastVisitedUrl ?? loginUrl;

            // Чтобы заработали notifications на максимальном контроле, выполняем
            // логику, завязанную на авторизачию, на экране Home
            SubscribeForNotifications();
        }

        /// <summary>
        /// This property and the ones below raise PropertyChanged only when the new value differs,
        /// so the bound view is not refreshed for repeated equal assignments.
        /// </summary>
        public string Url
        {
            get => _url;
            set
            {
                if (!string.Equals(_url, value, StringComparison.Ordinal))
                {
                    _url = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Url)));
                }
            }
        }

        public string BackgroundGeoButtonImageSource
        {
            get => _backgroundGeoButtonImageSource;
            set
            {
                if (!string.Equals(_backgroundGeoButtonImageSource, value, StringComparison.Ordinal))
                {
                    _backgroundGeoButtonImageSource = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(BackgroundGeoButtonImageSource)));
                }
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoading)));
                }
            }
        }

        public double Progress
        {
            get => _progress;
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Progress)));
                }
            }
        }

        public Thickness RootPadding
        {
            get => _rootPadding;
            set
            {
                if (_rootPadding != value)
                {
                    _rootPadding = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(RootPadding)));
                }
            }
        }

        public bool MenuAvailable
        {
            get => _menuAvailable;
            set
            {
                if (_menuAvailable != value)
                {
                    _menuAvailable = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuAvailable)));
                }
            }
        }

        public int WebViewTextZoom
        {
            get => _webViewTextZoom;
            set
            {
                if (_webViewTextZoom != value)
                {
                    _webViewTextZoom = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(WebViewTextZoom)));
                }
            }
        }

        public ICommand WebViewStartLoadingCommand { get; }
        public ICommand WebViewFinishLoadingCommand { get; }
        public ICommand ToHomeCommand { get; }
        public ICommand RefreshCommand { get; }
        public ICommand SwitchGeolocationStatusCommand { get; }
        public ICommand WebViewProgressChangedCommand { get; }
        public ICommand MenuButtonCommand { get; }
        public ICommand OpenNavigatorCommand { get; }

        public async void OnAppearing()
        {
            // Skips the whole routine while a permission flow or a navigation recorded in the
            // session is in progress, so an appearance caused by that flow does not restart it.
            if (_session.IsPermissionRequested || _session.IsNavigating)
            {
                return;
            }

            UpdateWebViewHeight();
            if (_session.IsColdStart)
            {
                // Cleared before any await, so a second appearance during the prompts does not run
                // them again.
                _session.IsColdStart = false;

                var isLocationAlwaysPermissionGranted =
                    await _permissions.IsGranted<LocationAlwaysPermission>();

                if (Device.RuntimePlatform == "Android")
                {
                    //Запрашиваем включенный флаг всплывающих уведомлений
                    if (_session.SelectedNewOrderNotificationType ==
                        NewOrderNotificationType.OpenApp)
                    {
                        await CheckForSystemOverlayPermission();
                    }

                    if (!isLocationAlwaysPermissionGranted)
                    {
                        await EasyDialog.ShowDialog(AppResources.Location,
                            AppResources.LocationProminentDisclosureMessage,
                            AppResources.Accept);
                    }
                }

                // From Android R on, foreground location is asked first and background access
                // separately through the platform; otherwise LocationAlways is requested in one
                // step.
                if (_platformStuff.IsAtLeastAndroidR())
                {
                    _session.IsLocationPermissionGranted = await _permissions
                        .CheckAndRequestPermission<LocationWhenInUsePermission>(
                            Permission.LocationWhenInUse,
                            AppResources.LocationPermissionRationalMessage,
                            AppResources.LocationPermissionDeniedMessage);
                    
                    await _platformStuff.RequestAndroidBackgroundLocationPermission();
                }
                else
                {
                    _session.IsLocationPermissionGranted = await _permissions
                        .CheckAndRequestPermission<LocationAlwaysPermission>(Permission.LocationAlways,
                            AppResources.LocationPermissionRationalMessage,
                            AppResources.LocationPermissionDeniedMessage);
                }
            }

            // Runs on every appearance, using the flag stored at cold start, so listening resumes
            // without prompting again.
            if (_session.IsLocationPermissionGranted)
            {
                _geoService.StartListiningForUpdates();
            }
        }

        public void OnDisappearing()
        {
        }

        public void OnOrientationChanged(DeviceOrientation newOrientation)
        {
            UpdateRootPaddings();
            UpdateWebViewHeight();
        }

        /// <summary>
        /// Has no effect until a home address has been computed.
        /// </summary>
        private void OnHomeClicked()
        {
            if (!string.IsNullOrEmpty(_homeUrl))
            {
                MessagingCenter.Send(this, "WebViewLoadUrl", _homeUrl);
            }
        }

        private void OnRefresh()
        {
            if (!string.IsNullOrEmpty(Url))
            {
                MessagingCenter.Send(this, "WebViewReload");
            }
        }

        private async void OnSwitchGeolocationClicked()
        {
            // The toggled value is stored in the session before the dialog is shown, so it holds
            // even if the dialog is never closed.
            bool isEnabled = !_session.IsBackgroundUpdatesEnabled;
            _session.IsBackgroundUpdatesEnabled = isEnabled;
            BackgroundGeoButtonImageSource = isEnabled ? "locationon" : "locationoff";
            var message = isEnabled
                ? "Ваше местоположение будет определяться, когда приложение неактивно."
                : "Ваше местоположение не будет определяться, когда приложение неактивно.";
            await EasyDialog.ShowWarningDialog(message, AppResources.Accept);
        }

        private async void OnMenuButtonClicked()
        {
            if (_navigationRequested)
            {
                return;
            }

            // Set before the await, so a second tap during the push is ignored.
            _navigationRequested = true;
            _menuPage = new MenuPage();
            _menuPage.MenuItemSelected += OnMenuItemSelected;
            await _navigator.PushPageAsync(_menuPage);
        }

        private async void OnMenuItemSelected(object sender, MenuItemSelectedEventArgs args)
        {
            // The handler is detached and the page reference dropped before popping, so this menu
            // page cannot raise the handler again.
            _menuPage.MenuItemSelected -= OnMenuItemSelected;
            _menuPage = null;
            await _navigator.PopToRootAsync(true);
            _navigationRequested = false;
            // When a reload is requested, the home address and zoom are refreshed from the
            // session; the home page is loaded only without a selected item, because the item
            // branch below loads its own address instead.
            if (args.NeedReloadWebView)
            {
                _homeUrl = _webViewService.GetHomeUrl(_session.Domain, _session.SelectedLangCode);
                WebViewTextZoom = (int) _session.SelectedWebViewTextZoom;
                if (args.Item == null)
                {
                    MessagingCenter.Send(this, "WebViewLoadUrl", _homeUrl);
                }
            }

            if (args.Item != null)
            {
                var url =
                    _webViewService.GetMenuItemUrl(_session.Domain, args.Item.Link,
                        _session.SelectedLang.GetCode());
                MessagingCenter.Send(this, "WebViewLoadUrl", url);
            }
        }

        private void OnWebViewStartNavigation(string url)
        {
            IsLoading = true;
            if (Device.RuntimePlatform == "iOS")
            {
                _iosIndicatorCancellation?.Cancel();
                _iosIndicatorCancellation = new CancellationTokenSource();
                StartIosFakeIndicator(_iosIndicatorCancellation);
            }
        }

        private void OnWebViewFinishNavigation(string url)
        {
            IsLoading = false;
            // Saved so the next start can reopen this page, and so the session can judge whether
            // it is the login page.
            _session.LastVisitedUrl = url;
            var isLoginUrl = _session.IsLastVisitedUrlLogin;
            MenuAvailable = !isLoginUrl;
            // Landing on the login page drops all cookies, their raw copy and the notification
            // subscription, so the previous user's session is not kept.
            if (isLoginUrl)
            {
                _cookieService.ClearAllCookies();
                _userCache.RawCookies = null;
                UnsubscribeFromNotifications();
            }

            // A move from the login page to any other page counts as a login, so the subscription
            // is started and cookies are synced and, on Android, copied into the cache.
            if (!isLoginUrl && _isLoginPage)
            {
                // Авторизовался
                SubscribeForNotifications();
                _cookieService.SyncCookies();
                if (Device.RuntimePlatform == "Android")
                {
                    _userCache.RawCookies = _cookieService.GetRawCookies(_session.Domain);
                }
            }

            // Only an empty cache is filled here, so a value already captured at login is kept.
            if (Device.RuntimePlatform == "Android" && !isLoginUrl)
            {
                // На Android нюанс, когда при первом входе в приложение или перезагрузке приложения/телефона
                // - мы переходим на спиок заказов заказов (без возможности авторизации)
                // - кука исчезает.
                // При новой авторизации сервер скорее всего не вернет нам полную информацию,
                // забудет сессию в зависимости от имеющийся куки и подобное. 
                if (string.IsNullOrWhiteSpace(_userCache.RawCookies))
                {
                    _userCache.RawCookies = _cookieService.GetRawCookies(_session.Domain);
                }
            }

            // Remembered for the next finished navigation.
            _isLoginPage = isLoginUrl;
        }

        private async void OnWebViewProgressChanged(int newProgress)
        {
            // Maps the 0 to 100 value to 0.0 to 1.0, so 45 becomes 0.45.
            Progress = newProgress / 100.0;
            // At 100 the bar stays full for 300 ms and is then reset to 0; other values only pause
            // before the method returns.
            await Task.Delay(300);
            if (newProgress == 100)
            {
                Progress = 0;
            }
        }

        private void OnOpenNavigatorClicked(string uri)
        {
            _platformStuff.OpenApp(uri);
        }

        /// <summary>
        /// While loading, progress grows by 0.05 every 166 ms and is held at 0.95, about 19 ticks
        /// from zero. After loading ends it grows by 0.2 per tick; from 0.95 it goes to 1.15, and
        /// the next tick resets it to 0 and cancels the loop.
        /// </summary>
        private void StartIosFakeIndicator(CancellationTokenSource cts)
        {
            Task.Run(async () =>
            {
                while (!cts.Token.IsCancellationRequested)
                {
                    if (IsLoading)
                    {
                        Progress += 0.05;
                        // The clamp uses >= because repeated 0.05 additions need not land exactly
                        // on 0.95.
                        if (Progress >= 0.95)
                        {
                            Progress = 0.95;
                        }
                    }
                    else
                    {
                        if (Progress >= 1)
                        {
                            Progress = 0;
                            cts.Cancel();
                        }
                        else
                        {
                            Progress += 0.2;
                        }
                    }

                    await Task.Delay(166);
                }
            });
        }

        private void UpdateRootPaddings()
        {
            var orientation = _platformStuff.GetCurrentOrientation();
            // On iOS a portrait phone or any tablet gets a 20-unit top inset; landscape phones and
            // other platforms get none.
            if (Device.RuntimePlatform == "iOS" &&
                (orientation == DeviceOrientation.Portrait || Device.Idiom == TargetIdiom.Tablet))
            {
                RootPadding = new Thickness(0, 20, 0, 0);
            }
            else
            {
                RootPadding = new Thickness(0, 0, 0, 0);
            }
        }

        private void UpdateWebViewHeight()
        {
            // Called on appearance and on orientation changes so the view can size the web view to
            // the current screen.
            var screenSize = _platformStuff.GetSrceenSize();
            MessagingCenter.Send(this, "OrientationChanged", screenSize);
        }

        /// <summary>
        /// This does nothing when the user service refuses token changes. The call is not awaited.
        /// It starts after a 5 s delay off the UI thread, and failures go to App Center instead of
        /// being thrown. An unsubscribe during the delay cancels it.
        /// </summary>
        private void SubscribeForNotifications()
        {
            if (!_userService.CanSendOrRemoveDeviceToken())
            {
                return;
            }

            // iOS sends "0" and every other platform sends "1".
            var platformType = Device.RuntimePlatform == Device.iOS ? "0" : "1";
            // The token is taken now, not read again after the delay, because an unsubscribe
            // replaces the source; only this captured token sees that cancellation.
            var cancellation = _subscriptionCancellation.Token;

            Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(5));
                if (cancellation.IsCancellationRequested)
                {
                    return;
                }

                try
                {
                    await _userService.SubscribeForNotifications(platformType);
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
            });
        }

        private void UnsubscribeFromNotifications()
        {
            // Cancels and replaces the source before the service check, so pending delayed
            // subscriptions stop even when no request is sent.
            _subscriptionCancellation.Cancel();
            _subscriptionCancellation = new CancellationTokenSource();
            if (!_userService.CanSendOrRemoveDeviceToken())
            {
                return;
            }

            var platformType = Device.RuntimePlatform == Device.iOS ? "0" : "1";

            // Not awaited; errors are reported to App Center and never reach the caller.
            Task.Run(async () =>
            {
                try
                {
                    await _userService.UnsubscribeFromNotifications(platformType);
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
            });
        }

        private async Task CheckForSystemOverlayPermission()
        {
            // Makes OnAppearing return early while the overlay flow is open, so returning from the
            // settings screen does not restart the cold-start prompts.
            _session.IsPermissionRequested = true;
            try
            {
                var permissionStatus = await _platformStuff.CheckAndroidOverlayPermission();
                if (permissionStatus != PermissionStatus.Granted)
                {
                    var isConfirmed = await EasyDialog.ShowWarningDialog(
                        AppResources.AndroidOverlayPermissionRationalMessage, AppResources.Cancel,
                        AppResources.Confirm);
                    if (isConfirmed)
                    {
                        permissionStatus = await _platformStuff.RequestAndroidManageOverlayPermission();
                        // Only a Denied result shows the explanation; any other status after the
                        // request is left without a message.
                        if (permissionStatus == PermissionStatus.Denied)
                        {
                            await EasyDialog.ShowWarningDialog(AppResources.AndroidOverlayPermissionDeniedMessage,
                                AppResources.Accept);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            _session.IsPermissionRequested = false;
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // With no subscribers the event is not raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, eventArgs);
            }
        }

        #endregion
    }
}
