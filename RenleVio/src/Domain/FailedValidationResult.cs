/*
 * A validation result that always reports failure and carries one error message instead of an
 * Errors list.
 */
using FluentValidation.Results;

namespace RenleVio.Domain
{
    public class FailedValidationResult : ValidationResult
    {
        public FailedValidationResult(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public override bool IsValid => false;
        public string ErrorMessage { get; }
    }
}
