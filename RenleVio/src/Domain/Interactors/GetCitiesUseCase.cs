/*
 * Handles a GetCitiesRequestMessage by validating it, then asking the city service for cities in
 * the requested language. Errors never escape as exceptions: a failed validation or a service
 * exception comes back as a response with an invalid ValidationResult and a null city list.
 */
using System;
using System.Threading.Tasks;
using RenleVio.Domain.Gateways;
using RenleVio.Domain.Models;
using FluentValidation;
using FluentValidation.Results;
using MediatR;

namespace RenleVio.Domain.Interactors
{
    public class GetCitiesUseCase : IAsyncRequestHandler<GetCitiesRequestMessage, GetCitiesResponseMessage>
    {
        private readonly ICityService _cityService;
        private readonly IValidator<GetCitiesRequestMessage> _validator;

        public GetCitiesUseCase(ICityService cityService,
            IValidator<GetCitiesRequestMessage> validator)
        {
            _cityService = cityService;
            _validator = validator;
        }

        public async Task<GetCitiesResponseMessage> Handle(GetCitiesRequestMessage request)
        {
            var validationResult = _validator.Validate(request);

            // An invalid request returns before the service is called.
            if (!validationResult.IsValid)
            {
                return new GetCitiesResponseMessage(validationResult);
            }

            try
            {
                var cities = await _cityService.GetCitiesAsync(request.Language);
                return new GetCitiesResponseMessage(validationResult, cities);
            }
            catch (Exception e)
            {
                // The exception's full text, after a fixed label, becomes the message, and IsValid
                // is then false.
                validationResult =
                    new FailedValidationResult("Error message" + e);
                return new GetCitiesResponseMessage(validationResult);
            }
        }
    }
}
