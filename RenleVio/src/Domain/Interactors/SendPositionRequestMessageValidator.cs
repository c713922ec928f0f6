/*
 * Defines the FluentValidation rules a SendPositionRequestMessage must pass: non-empty domain and
 * cookie strings and a non-null position.
 */
using FluentValidation;

namespace RenleVio.Domain.Interactors
{
    public class SendPositionRequestMessageValidator : AbstractValidator<SendPositionRequestMessage>
    {
        public SendPositionRequestMessageValidator()
        {
            // WithMessage replaces only the NotEmpty message. A null value also fails NotNull and
            // gets the library's default message.
            RuleFor(message => message.Domain)
                .NotNull()
                .NotEmpty()
                .WithMessage("Domain can't be null or empty");
                
            RuleFor(message => message.Position)
                .NotNull()
                .WithMessage("Position can't be null");
            
            RuleFor(message => message.Cookie)
                .NotNull()
                .NotEmpty()
                .WithMessage("Cookie can't be null or empty");
        }
    }
}
