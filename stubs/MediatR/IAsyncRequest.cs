// Stand-in for MediatR's asynchronous request contracts, which the served MediatR versions no
// longer have: only the two interfaces the use cases implement.

using System.Threading.Tasks;

namespace MediatR
{
    /// <summary>
    /// A request answered asynchronously with a <typeparamref name="TResponse"/>.
    /// </summary>
    public interface IAsyncRequest<out TResponse>
    {
    }

    /// <summary>
    /// Handles one kind of <see cref="IAsyncRequest{TResponse}"/>.
    /// </summary>
    public interface IAsyncRequestHandler<in TRequest, TResponse> where TRequest : IAsyncRequest<TResponse>
    {
        Task<TResponse> Handle(TRequest message);
    }
}
