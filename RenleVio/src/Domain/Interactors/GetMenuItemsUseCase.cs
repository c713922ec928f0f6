/*
 * Handles a GetMenuItemsRequestMessage by validating it, fetching menu items from the menu service
 * and wrapping them with the validation result. Validation failures and service exceptions both
 * become a response with an invalid result and no menu, so callers must check
 * ValidationResult.IsValid before using the items.
 */
using System;
using System.Threading.Tasks;
using RenleVio.Domain.Gateways;
using FluentValidation;
using FluentValidation.Results;
using MediatR;

namespace RenleVio.Domain.Interactors
{
    public class GetMenuItemsUseCase : IAsyncRequestHandler<GetMenuItemsRequestMessage, GetMenuItemsResponseMessage>
    {
        private readonly IMenuService _menuService;
        private readonly IValidator<GetMenuItemsRequestMessage> _validator;

        public GetMenuItemsUseCase(IMenuService menuService,
            IValidator<GetMenuItemsRequestMessage> validator)
        {
            _menuService = menuService;
            _validator = validator;
        }

        public async Task<GetMenuItemsResponseMessage> Handle(GetMenuItemsRequestMessage request)
        {
            var validationResult = _validator.Validate(request);

            if (!validationResult.IsValid)
            {
                return new GetMenuItemsResponseMessage(validationResult);
            }

            try
            {
                // The argument order is domain, cookies, language, which differs from the request
                // constructor's domain, cookies, lang only in naming.
                var menu = await _menuService.GetMenuItems(request.Domain, request.Cookies, request.Lang);

                return new GetMenuItemsResponseMessage(validationResult, menu);
            }
            catch (Exception e)
            {
                // The exception text, after a fixed label, is kept in
                // FailedValidationResult.ErrorMessage rather than in the Errors list.
                validationResult = new FailedValidationResult("Error message" + e);
                return new GetMenuItemsResponseMessage(validationResult);
            }
        }
    }
}
