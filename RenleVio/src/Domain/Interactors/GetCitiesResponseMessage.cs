/*
 * Result of a city lookup: the validation outcome plus the city list, which GetCitiesUseCase
 * leaves null whenever validation or the service call fails.
 */
using System.Collections.Generic;
using RenleVio.Domain.Models;
using FluentValidation.Results;

namespace RenleVio.Domain.Interactors
{
    public class GetCitiesResponseMessage
    {
        public GetCitiesResponseMessage(ValidationResult validationResult, IList<City> cities = null)
        {
            ValidationResult = validationResult;
            Cities = cities;
        }

        public ValidationResult ValidationResult { get; }
        public IList<City> Cities { get; }
    }
}
