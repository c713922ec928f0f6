/*
 * Immutable MediatR request that carries what a position send needs: the target domain, the
 * geolocator position, the session cookie and a cancellation token. Its answer type is
 * SendPositionResponseMessage.
 */
using System.Threading;
using MediatR;
using Plugin.Geolocator.Abstractions;

namespace RenleVio.Domain.Interactors
{
    public class SendPositionRequestMessage : IAsyncRequest<SendPositionResponseMessage>
    {
        public string Domain { get; }

        public Position Position { get; }

        public string Cookie { get; }
        
        public CancellationToken CancellationToken { get; }
        
        public SendPositionRequestMessage(string domain, Position position, string cookie, CancellationToken cancellationToken)
        {
            Domain = domain;
            Position = position;
            Cookie = cookie;
            CancellationToken = cancellationToken;
        }
    }
}
