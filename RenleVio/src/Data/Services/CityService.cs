/*
 * Caches the city list per language in Akavache's UserAccount store, fetching it through the API
 * client only when missing or expired. It also stores the user's chosen city under one fixed key,
 * which GetSelectedCity reads back, so a city must be saved before it can be read.
 */
using Akavache;
using RenleVio.Data.Api;
using RenleVio.Domain.Gateways;
using RenleVio.Domain.Models;

using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace RenleVio.Data.Services
{
    public class CityService : ICityService
    {
        private readonly ApiClient _apiClient;
        
        public CityService(ApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task<IList<City>> GetCitiesAsync(string lang)
        {
            // The key joins the language, e.g. "cities_en", so each language's list is cached
            // separately and refetched one day after it was stored.
            return await BlobCache
                .UserAccount
                .GetOrFetchObject(Keys.Cities + "_" + lang, () => _apiClient.GetCitiesAsync(lang), DateTimeOffset.Now.AddDays(1));
        }

        public async Task SaveSelectedCity(City city)
        {
            // Overwrites any previously saved city.
            await BlobCache
                .UserAccount
                .InsertObject(Keys.SelectedCity, city);
        }

        public async Task<City> GetSelectedCity()
        {
            // Akavache throws KeyNotFoundException here when no city was ever saved.
            return await BlobCache
                .UserAccount
                .GetObject<City>(Keys.SelectedCity);
        }
        
        private static class Keys 
        {
            public const string Cities = "cities";
            public const string SelectedCity = "selectedCity";
        }
    }
}
