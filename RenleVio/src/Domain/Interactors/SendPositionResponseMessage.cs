/*
 * Result of a position send: the validation outcome plus an optional order string, which stays
 * null when none is given.
 */
namespace RenleVio.Domain.Interactors
{
    public class SendPositionResponseMessage
    {
        public FluentValidation.Results.ValidationResult ValidationResult { get; }
        public string Order { get; }
        
        public SendPositionResponseMessage(FluentValidation.Results.ValidationResult validationResult, string order = null)
        {
            ValidationResult = validationResult;
            Order = order;
        }
    }
}
