/*
 * Handles a SaveSelectedCityRequestMessage by validating that a city is present and then asking
 * the city service to store it. Success returns the original passing validation result. A null
 * city returns the validator's failure without calling the service. A service exception becomes a
 * FailedValidationResult holding the exception text.
 */
using System;
using System.Threading.Tasks;
using RenleVio.Domain.Gateways;
using FluentValidation;
using MediatR;

namespace RenleVio.Domain.Interactors
{
    public class SaveSelectedCityUseCase : IAsyncRequestHandler<SaveSelectedCityRequestMessage,
        SaveSelectedCityResponseMessage>
    {
        private readonly ICityService _cityService;
        private readonly IValidator<SaveSelectedCityRequestMessage> _validator;

        public SaveSelectedCityUseCase(ICityService cityService,
            IValidator<SaveSelectedCityRequestMessage> validator)
        {
            _cityService = cityService;
            _validator = validator;
        }

        public async Task<SaveSelectedCityResponseMessage> Handle(SaveSelectedCityRequestMessage message)
        {
            var validationResult = _validator.Validate(message);
            // Stops here when City is null, because of the validator's NotNull rule.
            if (!validationResult.IsValid)
            {
                return new SaveSelectedCityResponseMessage(validationResult);
            }

            try
            {
                await _cityService.SaveSelectedCity(message.City);
                return new SaveSelectedCityResponseMessage(validationResult);
            }
            catch (Exception e)
            {
                // Any exception from saving, after a fixed label, replaces the passing result so
                // callers see IsValid false.
                validationResult = new FailedValidationResult("Error message" + e);
                return new SaveSelectedCityResponseMessage(validationResult);
            }
        }
    }
}
