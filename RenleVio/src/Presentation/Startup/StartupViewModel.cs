/*
 * Drives the startup screen: each time it appears, it refreshes the menu items and then loads the
 * saved city. A valid saved city is stored in the session and leads to the home page; otherwise
 * the city list is fetched for the session language and the city-selection page is shown. A failed
 * fetch shows an alert and fetches again. Pages are pushed only while the app is active, and at
 * most once per view model instance.
 */
using System;
using System.ComponentModel;
using RenleVio.Data;
using RenleVio.Data.Services;
using RenleVio.Domain.Gateways;
using RenleVio.Domain.Interactors;
using RenleVio.Presentation.Base;
using RenleVio.Presentation.Home;
using RenleVio.Presentation.Startup.SelectCity;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenleVio.Presentation.Startup
{
    public class StartupViewModel : IViewModel, INotifyPropertyChanged
    {
        private readonly INavigator _navigator;
        private readonly GetCitiesUseCase _getCitiesUseCase;
        private readonly GetSelectedCityUseCase _getSelectedCityUseCase;
        private readonly SaveSelectedCityUseCase _saveSelectedCityUseCase;
        private readonly UserSession _userSession;
        private readonly IUserService _userService;
        private readonly IMenuService _menuService;

        /// <summary>
        /// Set just before the first push and never cleared, so later appearances cannot push a
        /// second destination page.
        /// </summary>
        private bool _navigationRequested;

        public StartupViewModel(INavigator navigator, GetCitiesUseCase getCitiesUseCase,
            IUserService userService,
            GetSelectedCityUseCase getSelectedCityUseCase,
            UserSession userSession, SaveSelectedCityUseCase saveSelectedCityUseCase, IMenuService menuService)
        {
            _navigator = navigator;
            _getCitiesUseCase = getCitiesUseCase;
            _getSelectedCityUseCase = getSelectedCityUseCase;
            _saveSelectedCityUseCase = saveSelectedCityUseCase;
            _userSession = userSession;
            _userService = userService;
            _menuService = menuService;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Async void: the appearing callback does not wait for Init, so a new appearance can start
        /// Init while an earlier call is still pending.
        /// </summary>
        public async void OnAppearing()
        {
            await Init();
        }

        public void OnDisappearing()
        {
        }

        public void OnOrientationChanged(DeviceOrientation newOrientation)
        {
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        private async Task Init()
        {
            await _menuService.InvalidateMenuItems();
            var selectedCityResponse = await _getSelectedCityUseCase.Handle(new GetSelectedCityRequestMessage());

            // An invalid result means there is no usable saved city, so the city list is loaded
            // for selection instead.
            if (selectedCityResponse.ValidationResult.IsValid)
            {
                _userSession.CurrentCity = selectedCityResponse.SelectedCity;

                // While the app is inactive nothing is pushed and the flag stays false, which lets
                // a later appearance navigate.
                if (App.IsActive)
                {
                    if (!_navigationRequested)
                    {
                        _navigationRequested = true;
                        await _navigator.PushPageAsync(new HomePage(), true, true);
                    }
                }
            }
            else
            {
                await GetCitiesAsync();
            }
        }

        private async Task GetCitiesAsync()
        {
            var request = new GetCitiesRequestMessage(_userSession.SelectedLang.GetCode(), null);
            var response = await _getCitiesUseCase.Handle(request);
            if (response.ValidationResult.IsValid)
            {
                if (App.IsActive)
                {
                    if (!_navigationRequested)
                    {
                        _navigationRequested = true;
                        await _navigator.PushPageAsync(new SelectCityPage(response.Cities), true, true);
                    }
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "Ошибка соединения", "Повтроить");
                // Runs again once the alert has been dismissed, so fetching repeats, with one
                // alert per failure, until a response validates.
                await GetCitiesAsync();
            }
        }
    }

}
