/*
 * Declares no rules, so every GetMenuItemsRequestMessage passes validation.
 */
using FluentValidation;

namespace RenleVio.Domain.Interactors
{
    public class GetMenuItemsRequestMessageValidator : AbstractValidator<GetMenuItemsRequestMessage>
    {
    }
}
