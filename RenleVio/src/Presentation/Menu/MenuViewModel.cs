/*
 * Drives the side menu: it exposes menu items and the language, text zoom and new-order
 * notification choices as bindable properties read from and written to UserSession. The
 * constructor snapshots the session's text zoom and fills every selector, and OnAppearing loads
 * the menu items. Leaving the menu by item, button or language change sends a "MenuItemSelected"
 * message through MessagingCenter. Its MenuItemSelectedEventArgs tells the receiver whether the
 * web view must reload. A shared navigation flag lets only the first such exit after each
 * appearance send a message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using RenleVio.Data;
using RenleVio.Data.Services;
using RenleVio.Domain.Gateways;
using RenleVio.Domain.Interactors;
using RenleVio.Domain.Mappers;
using RenleVio.Domain.Models;
using RenleVio.Presentation.Base;
using RenleVio.Presentation.Base.Controls;
using Xamarin.Forms;
using MenuItem = RenleVio.Domain.Models.MenuItem;
#pragma warning disable 4014

namespace RenleVio.Presentation.Menu
{
    public class MenuViewModel : IViewModel, INotifyPropertyChanged
    {
        private readonly IPlatformStuff _platformStuff;
        private readonly GetMenuItemsUseCase _getMenuItemsUseCase;
        private readonly ICookieService _cookieService;
        private readonly UserSession _session;
        private readonly IMenuService _menuService;

        /// <summary>
        /// Set by the item, button and language handlers before they send; only OnAppearing clears
        /// it. Font size and notification choices do not read it.
        /// </summary>
        private bool _navigationRequested;
        /// <summary>
        /// Text zoom at construction time, compared with the session's current zoom on exit: built
        /// with Medium, switched to Large, then closed gives a reload flag of true; switching back
        /// to Medium first gives false.
        /// </summary>
        private WebViewTextZoom _webViewTextZoom;

        private Thickness _rootPadding;
        private IList<MenuItem> _menuItems;
        private bool _isAzerVersion;
        private bool _isAzerbaijaniSelected;
        private bool _isRussianSelected;
        private bool _isUkrainianSelected;
        private bool _isEnglishSelected;
        private bool _isSmallFontSizeSelected;
        private bool _isMediumFontSizeSelected;
        private bool _isLargeFontSizeSelected;
        private bool _isOpenAppOnNewOrderEnabled;
        private bool _isShowNotificationOnNewOrderEnabled;

        #region Properties

        public Thickness RootPadding
        {
            get => _rootPadding;
            set
            {
                // Skipping equal values avoids redundant PropertyChanged events; the same guard is
                // used by every property below.
                if (_rootPadding == value)
                {
                    return;
                }

                _rootPadding = value;
                OnPropertyChanged(BR.RootPadding);
            }
        }

        public IList<MenuItem> MenuItems
        {
            get => _menuItems;
            set
            {
                // object.Equals handles null on either side; a new list with equal contents still
                // notifies unless its type overrides Equals.
                if (Equals(_menuItems, value))
                {
                    return;
                }

                _menuItems = value;
                OnPropertyChanged(BR.MenuItems);
            }
        }

        public bool IsAzerVersion
        {
            get => _isAzerVersion;
            set
            {
                if (_isAzerVersion == value)
                {
                    return;
                }

                _isAzerVersion = value;
                OnPropertyChanged(BR.IsAzerVersion);
            }
        }

        /// <summary>
        /// Public setter, but normally driven by InitLangSelector, which sets all four language
        /// flags from one session value.
        /// </summary>
        public bool IsAzerbaijaniSelected
        {
            get => _isAzerbaijaniSelected;
            set
            {
                if (_isAzerbaijaniSelected == value)
                {
                    return;
                }

                _isAzerbaijaniSelected = value;
                OnPropertyChanged(BR.IsAzerbaijaniSelected);
            }
        }

        public bool IsRussianSelected
        {
            get => _isRussianSelected;
            set
            {
                if (_isRussianSelected == value)
                {
                    return;
                }

                _isRussianSelected = value;
                OnPropertyChanged(BR.IsRussianSelected);
            }
        }

        public bool IsUkrainianSelected
        {
            get => _isUkrainianSelected;
            set
            {
                if (_isUkrainianSelected == value)
                {
                    return;
                }

                _isUkrainianSelected = value;
                OnPropertyChanged(BR.IsUkrainianSelected);
            }
        }

        public bool IsEnglishSelected
        {
            get => _isEnglishSelected;
            set
            {
                if (_isEnglishSelected == value)
                {
                    return;
                }

                _isEnglishSelected = value;
                OnPropertyChanged(BR.IsEnglishSelected);
            }
        }

        public bool IsSmallFontSizeSelected
        {
            get => _isSmallFontSizeSelected;
            // Private setter: only InitFontSizeSelector changes the three font flags, keeping them
            // in step with the session.
            private set
            {
                if (_isSmallFontSizeSelected == value)
                    return;

                _isSmallFontSizeSelected = value;
                OnPropertyChanged(BR.IsSmallFontSizeSelected);
            }
        }

        public bool IsMediumFontSizeSelected
        {
            get => _isMediumFontSizeSelected;
            private set
            {
                if (_isMediumFontSizeSelected == value)
                    return;

                _isMediumFontSizeSelected = value;
                OnPropertyChanged(BR.IsMediumFontSizeSelected);
            }
        }

        public bool IsLargeFontSizeSelected
        {
            get => _isLargeFontSizeSelected;
            private set
            {
                if (_isLargeFontSizeSelected == value)
                    return;

                _isLargeFontSizeSelected = value;
                OnPropertyChanged(BR.IsLargeFontSizeSelected);
            }
        }

        public bool IsOpenAppOnNewOrderEnabled
        {
            get => _isOpenAppOnNewOrderEnabled;
            private set
            {
                if (_isOpenAppOnNewOrderEnabled == value)
                    return;

                _isOpenAppOnNewOrderEnabled = value;
                OnPropertyChanged(BR.IsOpenAppOnNewOrderEnabled);
            }
        }

        public bool IsShowNotificationOnNewOrderEnabled
        {
            get => _isShowNotificationOnNewOrderEnabled;
            private set
            {
                if (_isShowNotificationOnNewOrderEnabled == value)
                    return;

                _isShowNotificationOnNewOrderEnabled = value;
                OnPropertyChanged(BR.IsShowNotificationOnNewOrderEnabled);
            }
        }

        /// <summary>
        /// Prefixes the platform's version string, so a platform value of 2.3 is shown as v2.3.
        /// </summary>
        public string Version => "v" + _platformStuff.GetVersion();

        #endregion

        #region Commands

        public ICommand MenuButtonCommand { get; }

        public ICommand CloseButtonCommand { get; }

        public ICommand MenuItemSelectedCommand { get; }

        public ICommand SelectLangCommand { get; }

        public ICommand SelectFontSizeCommand { get; }

        public ICommand SelectNewOrderNotificationType { get; }

        #endregion

        #region Ctor

        public MenuViewModel(IPlatformStuff platformStuff, ICookieService cookieService,
            GetMenuItemsUseCase getMenuItemsUseCase, UserSession session, IMenuService menuService)
        {
            _platformStuff = platformStuff;
            _getMenuItemsUseCase = getMenuItemsUseCase;
            _cookieService = cookieService;
            _session = session;
            _menuService = menuService;
            MenuButtonCommand = new Command(OnMenuButtonClicked);
            CloseButtonCommand = new Command(OnCloseButtonClicked);
            MenuItemSelectedCommand = new Command(OnMenuItemClicked);
            // The three string commands expect the command parameter to be an enum member name,
            // which the handlers parse.
            SelectLangCommand = new Command<string>(OnLanguageClicked);
            SelectFontSizeCommand = new Command<string>(OnFontSizeClicked);
            SelectNewOrderNotificationType = new Command<string>(OnSelectNewOrderNotificationType);
            // Must be captured before any font change so exits can compare the zoom against it.
            _webViewTextZoom = _session.SelectedWebViewTextZoom;
            // Runs during construction, before any view subscribes, so these initial notifications
            // have no listeners.
            InitLangSelector();
            InitNewOrderNotificationSelector();
            InitFontSizeSelector();
            InitRootPaddings();
        }

        #endregion

        #region IViewModel Implementation

        /// <summary>
        /// Clears the guard so the menu accepts one exit again, then posts the load to the main
        /// thread; OnAppearing returns before the items arrive.
        /// </summary>
        public async void OnAppearing()
        {
            _navigationRequested = false;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetMenuItemsAsync();
            });
        }

        public void OnDisappearing()
        {
        }

        /// <summary>
        /// Padding depends on orientation, so it is recomputed on every rotation.
        /// </summary>
        public void OnOrientationChanged(DeviceOrientation newOrientation)
        {
            InitRootPaddings();
        }

        #endregion

        #region Settings

        /// <summary>
        /// Exactly one flag is true when the session language is one of these four; any other value
        /// leaves all four false.
        /// </summary>
        private void InitLangSelector()
        {
            var selectedLang = _session.SelectedLang;
            IsAzerbaijaniSelected = selectedLang == Language.Azerbaijani;
            IsRussianSelected = selectedLang == Language.Russian;
            IsUkrainianSelected = selectedLang == Language.Ukrainian;
            IsEnglishSelected = selectedLang == Language.English;
        }

        private void InitFontSizeSelector()
        {
            IsSmallFontSizeSelected = _session.SelectedWebViewTextZoom == WebViewTextZoom.Small;
            IsMediumFontSizeSelected = _session.SelectedWebViewTextZoom == WebViewTextZoom.Medium;
            IsLargeFontSizeSelected = _session.SelectedWebViewTextZoom == WebViewTextZoom.Large;
        }

        /// <summary>
        /// A session type other than the two shown leaves both flags false.
        /// </summary>
        private void InitNewOrderNotificationSelector()
        {
            var notificationType = _session.SelectedNewOrderNotificationType;
            IsOpenAppOnNewOrderEnabled = notificationType == NewOrderNotificationType.OpenApp;
            IsShowNotificationOnNewOrderEnabled =
                notificationType == NewOrderNotificationType.StandardNotification;
        }

        #endregion

        #region MenuItems

        /// <summary>
        /// Builds the request from the session domain, that domain's cookie and the language code.
        /// On success it replaces MenuItems; on failure it keeps the old list and shows a
        /// connection-error alert.
        /// </summary>
        private async Task GetMenuItemsAsync()
        {
            var domain = _session.Domain;
            var cookie = _cookieService.GetCookie(domain);
            var request = new GetMenuItemsRequestMessage(domain, cookie, _session.SelectedLang.GetCode());
            var response = await _getMenuItemsUseCase.Handle(request);
            if (response.ValidationResult.IsValid)
            {
                MenuItems = response.MenuItems;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "Ошибка соединения", "Ок");
            }
        }


        /// <summary>
        /// Sends at most once per appearance. The parameter is cast with "as", so anything that is
        /// not a MenuItem gives a null Item. The reload flag comes from the zoom comparison.
        /// </summary>
        private void OnMenuItemClicked(object menuItem)
        {
            if (_navigationRequested)
            {
                return;
            }

            _navigationRequested = true;
            var eventArgs = new MenuItemSelectedEventArgs(_webViewTextZoom != _session.SelectedWebViewTextZoom,
                menuItem as MenuItem);
            MessagingCenter.Send(this, "MenuItemSelected", eventArgs);
        }

        #endregion

        #region Navigation

        /// <summary>
        /// The menu and close buttons behave identically; both go through NavigateBack.
        /// </summary>
        private void OnMenuButtonClicked()
        {
            NavigateBack();
        }

        private void OnCloseButtonClicked()
        {
            NavigateBack();
        }

        /// <summary>
        /// Same guard and message as an item click, but with no Item, so the receiver only learns
        /// whether to reload.
        /// </summary>
        private void NavigateBack()
        {
            if (_navigationRequested)
            {
                return;
            }

            _navigationRequested = true;
            var eventArgs = new MenuItemSelectedEventArgs(_webViewTextZoom != _session.SelectedWebViewTextZoom);
            MessagingCenter.Send(this, "MenuItemSelected", eventArgs);
        }

        #endregion

        #region Events

        #region Language

        /// <summary>
        /// Sets the guard before parsing. The enum's default member is rejected, the same as an
        /// unparsed string.
        /// </summary>
        private async void OnLanguageClicked(string langAsString)
        {
            if (_navigationRequested)
                return;

            _navigationRequested = true;
            // A string that does not parse leaves the enum's default value, which is rejected.
            Enum.TryParse(langAsString, out Language lang);
            if (lang == default(Language))
            {
                return;
            }
            // Saves the language, refreshes the flags and invalidates the menu service's items. It
            // then waits 100 ms and sends a message with reload always true, since pages must be
            // reloaded in the new language.
            _session.SelectedLang = lang;
            InitLangSelector();
            await _menuService.InvalidateMenuItems();
            await Task.Delay(100);
            var eventArgs = new MenuItemSelectedEventArgs(true);
            MessagingCenter.Send(this, "MenuItemSelected", eventArgs);

        }

        #endregion

        #region FontSize

        /// <summary>
        /// Ignores the navigation guard and sends no message. Unparsed, default or unchanged values
        /// are dropped; the change only reaches the web view through the reload flag when the menu
        /// is left.
        /// </summary>
        private void OnFontSizeClicked(string size)
        {
            Enum.TryParse(size, out WebViewTextZoom textZoom);
            if (textZoom == default(WebViewTextZoom) || textZoom == _session.SelectedWebViewTextZoom)
                return;

            _session.SelectedWebViewTextZoom = textZoom;
            InitFontSizeSelector();
        }

        /// <summary>
        /// Unlike the font handler, nothing is rejected: a string that does not parse stores the
        /// enum's default value in the session.
        /// </summary>
        private void OnSelectNewOrderNotificationType(string typeAsString)
        {
            Enum.TryParse(typeAsString, out NewOrderNotificationType notificationType);
            _session.SelectedNewOrderNotificationType = notificationType;
            InitNewOrderNotificationSelector();
        }


        #endregion

        #endregion

        #region Private

        /// <summary>
        /// On iOS, portrait or any tablet gets a 30-unit top inset, and landscape on a phone gets
        /// 5. On other platforms RootPadding keeps its current value, zero unless set before.
        /// </summary>
        private void InitRootPaddings()
        {
            var deviceOrientation = _platformStuff.GetCurrentOrientation();
            if (Device.RuntimePlatform == Device.iOS
                && (deviceOrientation == DeviceOrientation.Portrait
                    || Device.Idiom == TargetIdiom.Tablet))
            {
                RootPadding = new Thickness(0, 30, 0, 0);
                return;
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                RootPadding = new Thickness(0, 5, 0, 0);
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes a ready PropertyChangedEventArgs rather than a property name; it does nothing when
        /// no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        #endregion
    }
}
