/*
 * Declares no rules, so every GetCitiesRequestMessage passes validation.
 */
using FluentValidation;

namespace RenleVio.Domain.Interactors
{
    public class GetCitiesRequestMessageValidator : AbstractValidator<GetCitiesRequestMessage>
    {
    }
}
