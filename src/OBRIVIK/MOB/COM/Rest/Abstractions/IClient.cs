/*
 * REST client contract with three ways to call. Execute takes an HttpMethod value, and there is
 * one shortcut per verb. ExecuteCall is lower level and takes a method string, raw body bytes, a
 * content type and headers. Every call takes a CancellationTokenSource rather than a token.
 * Timeout and retry count are nullable settings.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace OBRIVIK.MOB.COM.Rest.Abstractions
{
    public interface IClient
    {
        long? TimeoutConnection { get; set; }

        int? NumberOfRetries { get; set; }

        Task<RestResponse> Execute(HttpMethod method, string endpoint, RestRequest request, CancellationTokenSource cts);

        Task<RestResponse> Delete(string endpoint, RestRequest request, CancellationTokenSource cts);

        Task<RestResponse> Get(string endpoint, RestRequest request, CancellationTokenSource cts);

        Task<RestResponse> Patch(string endpoint, RestRequest request, CancellationTokenSource cts);

        Task<RestResponse> Post(string endpoint, RestRequest request, CancellationTokenSource cts);

        Task<RestResponse> Put(string endpoint, RestRequest request, CancellationTokenSource cts);

        Task<RestResponse> ExecuteCall(string method, string endpoint, byte[] body, string contentType, Dictionary<string, string> headers, CancellationTokenSource cts);
    }
}
