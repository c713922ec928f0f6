/*
 * Reads the currently selected city from the city service and returns it in a response. The
 * request carries no data and the handler has no validator. A freshly built, error-free
 * ValidationResult marks success, while any exception becomes a FailedValidationResult whose
 * message is the exception's text, with no prefix, and a null city.
 */
using System;
using System.Threading.Tasks;
using RenleVio.Domain.Gateways;
using RenleVio.Domain.Models;
using FluentValidation.Results;
using MediatR;

namespace RenleVio.Domain.Interactors
{
    public class GetSelectedCityUseCase : IAsyncRequestHandler<GetSelectedCityRequestMessage,
        GetSelectedCityResponseMessage>
    {
        private readonly ICityService _cityService;

        public GetSelectedCityUseCase(ICityService cityService)
        {
            _cityService = cityService;
        }

        public async Task<GetSelectedCityResponseMessage> Handle(GetSelectedCityRequestMessage message)
        {
            try
            {
                var selectedCity = await _cityService.GetSelectedCity();
                // A new ValidationResult has no errors, so IsValid is true even if the service
                // returns a null city.
                return new GetSelectedCityResponseMessage(new ValidationResult(), selectedCity);
            }
            catch (Exception e)
            {
                return new GetSelectedCityResponseMessage(new FailedValidationResult(e.ToString()));
            }
        }
    }

    public class GetSelectedCityResponseMessage
    {
        public GetSelectedCityResponseMessage(ValidationResult validationResult, City selectedCity = null)
        {
            ValidationResult = validationResult;
            SelectedCity = selectedCity;
        }

        public ValidationResult ValidationResult { get; }
        public City SelectedCity { get; }
    }

    /// <summary>
    /// An empty marker request; MediatR uses its type alone to route to GetSelectedCityUseCase.
    /// </summary>
    public class GetSelectedCityRequestMessage : IAsyncRequest<GetSelectedCityResponseMessage>
    {
    }
}
