// Stand-in for ModernHttpClient, which is not served here: its handler sends the app's HTTP
// requests through the device's own network stack, as the real one uses the phone's.

using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return DeviceHost.Network.SendAsync(request, cancellationToken);
        }
    }
}
