/*
 * Handles a SendPositionRequestMessage by validating it and then passing its domain, position,
 * cookie and cancellation token to the user service. The value the service returns is wrapped with
 * the validation result. Validation failures and service exceptions both come back as a response
 * without a sent position rather than as thrown exceptions.
 */
using System;
using System.Threading.Tasks;
using RenleVio.Domain.Gateways;
using FluentValidation;
using FluentValidation.Results;
using MediatR;

namespace RenleVio.Domain.Interactors
{
    public class SendPositionUseCase : IAsyncRequestHandler<SendPositionRequestMessage, SendPositionResponseMessage>
    {
        private readonly IUserService _userService;
        private readonly IValidator<SendPositionRequestMessage> _validator;

        public SendPositionUseCase(IUserService userService, IValidator<SendPositionRequestMessage> validator)
        {
            _userService = userService;
            _validator = validator;
        }

        public async Task<SendPositionResponseMessage> Handle(SendPositionRequestMessage request)
        {
            var validationResult = _validator.Validate(request);

            if (!validationResult.IsValid)
            {
                return new SendPositionResponseMessage(validationResult);
            }

            try
            {
                // If the service throws on cancellation, that exception is caught below as well
                // and reported as a failed result.
                var sentPosition =
                    await _userService.SendPosition(request.Domain, request.Position, request.Cookie,
                        request.CancellationToken);

                return new SendPositionResponseMessage(validationResult, sentPosition);
            }
            catch (Exception e)
            {
                // The message is "Exception: " followed by the exception's full text.
                validationResult = new FailedValidationResult($"Exception: {e}");
                return new SendPositionResponseMessage(validationResult);
            }
        }
    }
}
