/*
 * Carries a city lookup's language and optional cookies to MediatR; GetCitiesUseCase reads only
 * Language, so Cookies has no effect there.
 */
using RenleVio.Domain.Models;
using MediatR;

namespace RenleVio.Domain.Interactors
{
    public class GetCitiesRequestMessage : IAsyncRequest<GetCitiesResponseMessage>
    {
        public GetCitiesRequestMessage(string lang, string cookies = null)
        {
            Cookies = cookies;
            Language = lang;
        }

        public string Cookies { get; }
        public string Language { get; }
    }
}
