using System.Collections.Generic;
using RenleVio.Domain.Models;
using FluentValidation.Results;

namespace RenleVio.Domain.Interactors
{
    public class GetMenuItemsResponseMessage
    {
        /// <summary>
        /// The parameter named cities holds the menu entries; it is null on any failure.
        /// </summary>
        public GetMenuItemsResponseMessage(ValidationResult validationResult, IList<MenuItem> cities = null)
        {
            ValidationResult = validationResult;
            MenuItems = cities;
        }

        public ValidationResult ValidationResult { get; }
        public IList<MenuItem> MenuItems { get; }
    }
}
