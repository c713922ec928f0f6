/*
 * Carries domain, cookies and language for a menu lookup; GetMenuItemsUseCase passes all three to
 * the menu service in that order.
 */
using MediatR;

namespace RenleVio.Domain.Interactors
{
    public class GetMenuItemsRequestMessage : IAsyncRequest<GetMenuItemsResponseMessage>
    {
        public GetMenuItemsRequestMessage(string domain, string cookies, string lang)
        {
            Domain = domain;
            Cookies = cookies;
            Lang = lang;
        }

        public string Cookies { get; }
        public string Domain { get; }
        public string Lang { get; }
    }
}
