/*
 * Rejects a SaveSelectedCityRequestMessage whose City is null, so SaveSelectedCityUseCase never
 * hands null to the city service.
 */
using RenleVio.Domain.Gateways;
using FluentValidation;

namespace RenleVio.Domain.Interactors
{
    public class SaveSelectedCityRequestMessageValidator : AbstractValidator<SaveSelectedCityRequestMessage>
    {
        public SaveSelectedCityRequestMessageValidator()
        {
            RuleFor(message => message.City).NotNull().WithMessage("Selected city can't be null");
        }
    }
}
