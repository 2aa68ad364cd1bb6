/*
 * Android implementation of IClient, registered with the Xamarin.Forms DependencyService. Each
 * verb method forwards to Execute with its HttpMethod. Execute passes the request and ExecuteCall
 * to the SharedExecute extension. ExecuteCall turns the callback-based HttpCall.Execute into an
 * awaitable task through a TaskCompletionSource, which cancelling the token also completes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using OBRIVIK.MOB.COM.Rest;
using OBRIVIK.MOB.COM.Rest.Abstractions;
using OBRIVIK.MOB.COM.Rest.Helpers;
using Android.Runtime;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Extensions;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Services.RestClient.Client))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Services.RestClient
{
    /// <summary>
    /// Keeps every member from being stripped by the linker, since DependencyService creates the
    /// class by reflection.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class Client : IClient
    {
        public long? TimeoutConnection { get; set; }
        
        public int? NumberOfRetries { get; set; }

        public async Task<RestResponse> Execute(HttpMethod method, string endpoint, RestRequest request, CancellationTokenSource cts)
        {
            return await this.SharedExecute(request, method, endpoint, cts, ExecuteCall);
        }

        public async Task<RestResponse> Delete(string endpoint, RestRequest request, CancellationTokenSource cts)
        {
            return await Execute(HttpMethod.DELETE, endpoint, request, cts);
        }

        public async Task<RestResponse> Get(string endpoint, RestRequest request, CancellationTokenSource cts)
        {
            return await Execute(HttpMethod.GET, endpoint, request, cts);
        }

        public async Task<RestResponse> Patch(string endpoint, RestRequest request, CancellationTokenSource cts)
        {
            return await Execute(HttpMethod.PATCH, endpoint, request, cts);
        }

        public async Task<RestResponse> Post(string endpoint, RestRequest request, CancellationTokenSource cts)
        {
            return await Execute(HttpMethod.POST, endpoint, request, cts);
        }

        public async Task<RestResponse> Put(string endpoint, RestRequest request, CancellationTokenSource cts)
        {
            return await Execute(HttpMethod.PUT, endpoint, request, cts);
        }

        public async Task<RestResponse> ExecuteCall(string method, string endpoint, byte[] body, string contentType, Dictionary<string, string> headers, CancellationTokenSource cts)
        {
            var tcs = new TaskCompletionSource<RestResponse>();
            // Cancelling the token marks the task as cancelled even while HttpCall is still
            // running, and awaiting it then throws TaskCanceledException. The registration is
            // disposed when the method returns.
            using var registration = cts.Token.Register(() => tcs.TrySetCanceled());
            // The timeout falls back to 10000 when TimeoutConnection is unset.
            HttpCall.Execute(tcs, method, endpoint, body, contentType, headers, TimeoutConnection ?? 10000L);
            return await tcs.Task;
        }
    }
}
