using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OBRIVIK.MOB.COM.Rest;
using OBRIVIK.MOB.COM.Rest.Abstractions;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Response;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services
{
    /// <summary>
    /// Calls the REST client and reads the answer: a JSON body is deserialized, any other body
    /// (a picture, a document) goes into FileBytes. Meta carries the HTTP status.
    /// </summary>
    public class RestDataService
    {
        public async Task<TResponse> Get<TRequest, TResponse>(CancellationTokenSource cts, TRequest request, string endpoint, string baseUrl)
            where TRequest : RestRequest
            where TResponse : ExpenseRestResponse, new()
        {
            var response = await DependencyService.Get<IClient>().Get(baseUrl + endpoint, request, cts);
            var result = response.ContentType == ContentType.Json
                ? JsonConvert.DeserializeObject<TResponse>(response.Content) ?? new TResponse()
                : new TResponse { FileBytes = response.Bytes };
            result.Meta ??= new Meta();
            result.Meta.Code = (int)response.Code;
            return result;
        }
    }
}
