/*
 * Outcome of saving the selected city; only a validation result, since saving returns no data.
 */
using FluentValidation.Results;

namespace RenleVio.Domain.Interactors
{
    public class SaveSelectedCityResponseMessage
    {
        public SaveSelectedCityResponseMessage(ValidationResult validationResult)
        {
            ValidationResult = validationResult;
        }

        public ValidationResult ValidationResult { get; }
    }
}
