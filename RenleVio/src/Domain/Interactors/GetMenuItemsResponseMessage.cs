/*
 * Pairs a validation result with an optional menu item list, both set once in the constructor and
 * exposed through get-only properties.
 */
using System.Collections.Generic;
using RenleVio.Domain.Models;
using FluentValidation.Results;

namespace RenleVio.Domain.Interactors
{
    public class GetMenuItemsResponseMessage
    {
        /// <summary>
        /// The menu items are null on any failure.
        /// </summary>
        public GetMenuItemsResponseMessage(ValidationResult validationResult, IList<MenuItem> menuItems = null)
        {
            ValidationResult = validationResult;
            MenuItems = menuItems;
        }

        public ValidationResult ValidationResult { get; }
        /// <summary>
        /// Read ValidationResult before this list, because the list is null whenever the
        /// constructor is called without items.
        /// </summary>
        public IList<MenuItem> MenuItems { get; }
    }
}
