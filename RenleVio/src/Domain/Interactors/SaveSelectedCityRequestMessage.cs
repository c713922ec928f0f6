/*
 * Carries the city to be stored as the user's selection.
 */
using RenleVio.Domain.Models;
using MediatR;

namespace RenleVio.Domain.Interactors
{
    public class SaveSelectedCityRequestMessage : IAsyncRequest<SaveSelectedCityResponseMessage>
    {
        public SaveSelectedCityRequestMessage(City city)
        {
            City = city;
        }

        public City City { get; }
    }
}
