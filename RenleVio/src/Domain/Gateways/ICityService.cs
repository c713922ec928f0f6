using RenleVio.Domain.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenleVio.Domain.Gateways
{
    /// <summary>
    /// Loads the city list for a language, and saves and restores the selected city.
    /// </summary>
    public interface ICityService
    {
        Task<IList<City>> GetCitiesAsync(string lang);

        Task SaveSelectedCity(City city);

        Task<City> GetSelectedCity();
    }
}
