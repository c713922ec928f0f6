/*
 * Drives city selection at startup. Init supplies the list of cities. CitySelectedCommand marks a
 * tapped city as selected, stores it in the user session and turns NavigationAllowed on.
 * ProceedCommand turns NavigationAllowed off, saves the chosen city through the use case and then
 * pushes the home page. The order of calls matters: proceeding before any selection passes a null
 * city to the save request.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using RenleVio.Data;
using RenleVio.Data.Services;
using RenleVio.Domain.Interactors;
using RenleVio.Domain.Models;
using RenleVio.Presentation.Base;
using RenleVio.Presentation.Home;
using Xamarin.Forms;

namespace RenleVio.Presentation.Startup.SelectCity
{
    public class SelectCityViewModel : IViewModel, INotifyPropertyChanged
    {
        private readonly INavigator _navigator;
        private readonly UserSession _userSession;
        private readonly SaveSelectedCityUseCase _saveSelectedCityUseCase;
        private IList<City> _cities;
        /// <summary>
        /// Holds the city tapped last, and it is what OnProceedClicked saves. It stays null until
        /// the first valid selection.
        /// </summary>
        private City _selectedCity;
        private bool _navigationAllowed;

        public SelectCityViewModel(INavigator navigator, UserSession userSession, SaveSelectedCityUseCase saveSelectedCityUseCase)
        {
            _navigator = navigator;
            _userSession = userSession;
            _saveSelectedCityUseCase = saveSelectedCityUseCase;

            CitySelectedCommand = new Command(OnCitySelected);
            ProceedCommand = new Command(OnProceedClicked);
        }

        public IList<City> Cities
        {
            get => _cities;
            set
            {
                // This uses object.Equals. For list types that don't override it, passing the same
                // instance is skipped, but a new list with the same cities still raises the event.
                if (Equals(_cities, value))
                {
                    return;
                }

                _cities = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Cities)));
            }
        }

        public bool NavigationAllowed
        {
            get => _navigationAllowed;
            set
            {
                if (_navigationAllowed == value)
                {
                    return;
                }

                _navigationAllowed = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(NavigationAllowed)));
            }
        }

        public ICommand CitySelectedCommand { get; }
        public ICommand ProceedCommand { get; }

        public void Init(IList<City> cities)
        {
            Cities = cities;
        }

        public void OnAppearing()
        {
        }

        public void OnDisappearing()
        {
        }

        public void OnOrientationChanged(DeviceOrientation newOrientation)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnCitySelected(object selected)
        {
            // A parameter that is not a City, including null, is ignored and leaves the current
            // selection unchanged.
            if (!(selected is City city))
            {
                return;
            }

            // Clearing the previous city's flag keeps at most one city marked. For example,
            // tapping A and then B leaves only B with IsSelected true. Tapping A twice sets it
            // false and then back to true.
            if (_selectedCity != null)
            {
                _selectedCity.IsSelected = false;
            }

            _selectedCity = city;
            _userSession.CurrentCity = city;

            _selectedCity.IsSelected = true;

            NavigationAllowed = true;
        }

        private async void OnProceedClicked()
        {
            // Nothing in this method sets NavigationAllowed back to true. Only a later city
            // selection does.
            NavigationAllowed = false;
            // The save finishes before the home page is pushed. If it throws, the exception
            // escapes this async void method and no navigation happens.
            await _saveSelectedCityUseCase.Handle(new SaveSelectedCityRequestMessage(_selectedCity));
            await _navigator.PushPageAsync(new HomePage(), true, true);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
