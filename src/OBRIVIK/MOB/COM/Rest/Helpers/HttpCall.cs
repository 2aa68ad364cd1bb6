/*
 * Runs one HTTP request with OkHttp on an Android AsyncTask background thread and reports the
 * result through a TaskCompletionSource, so callers can await a RestResponse. Execute wraps the
 * request parts in a new instance and starts it; DoInBackground builds the client, sends the
 * request synchronously and completes the task with a response or an exception. On some older
 * Android versions the client forces TLS 1.2 through Tls12SocketFactory.
 */
using Android.OS;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Extensions;
using Java.Lang;
using Java.Util.Concurrent;
using Javax.Net.Ssl;
using OkHttp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace OBRIVIK.MOB.COM.Rest.Helpers
{
    /// <summary>
    /// An AsyncTask runs only once, so Execute creates a fresh instance for each request.
    /// </summary>
    public class HttpCall : AsyncTask
    {
        private readonly string method;
        private readonly string endpoint;
        private byte[] body;
        private readonly string contentType;
        private readonly Dictionary<string, string> headers;
        private readonly TaskCompletionSource<RestResponse> task;
        /// <summary>
        /// Milliseconds, applied only as the connect timeout.
        /// </summary>
        private readonly long timeout;

        public HttpCall(TaskCompletionSource<RestResponse> task, string method, string endpoint, byte[] body, string contentType, Dictionary<string, string> headers, long timeout)
        {
            this.task = task;
            this.method = method;
            this.endpoint = endpoint;
            this.body = body;
            this.contentType = contentType;
            this.headers = headers;
            this.timeout = timeout;
        }

        public static void Execute(TaskCompletionSource<RestResponse> tcs, string method, string endpoint, byte[] body, string contentType, Dictionary<string, string> headers, long timeout)
        {
            var call = new HttpCall(tcs, method, endpoint, body, contentType, headers, timeout);
            // Returns at once; the outcome arrives later through tcs.
            call.Execute();
        }

        public OkHttpClient CreateClientWithTls12OnPreLollipop()
        {
            var client = new OkHttpClient();

            // Covers API levels 16 up to 21; level 22 and newer keep OkHttp's default setup.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean && Build.VERSION.SdkInt < BuildVersionCodes.LollipopMr1)
            {
                var sslContext = Javax.Net.Ssl.SSLContext.GetInstance(Tls12SocketFactory.TLS_V_1_2);
                // Null arguments make the context use the platform's default key managers, trust
                // managers and random source.
                sslContext.Init(null, null, null);
                client.SetSslSocketFactory(new Tls12SocketFactory(sslContext.SocketFactory));

                var cs = new ConnectionSpec.Builder(ConnectionSpec.ModernTls)
                                           .TlsVersions(TlsVersion.Tls12)
                                           .Build();

                // Order matters: the TLS 1.2 spec is tried first, CompatibleTls follows, and
                // Cleartext keeps plain http URLs working.
                var specs = new List<ConnectionSpec> { cs, ConnectionSpec.CompatibleTls, ConnectionSpec.Cleartext };

                client.SetConnectionSpecs(specs);
            }

            return client;
        }

        protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
        {
            try
            {
                var httpClient = CreateClientWithTls12OnPreLollipop();
                httpClient.SetConnectTimeout(timeout, TimeUnit.Milliseconds);
                var requestBuilder = new Request.Builder();
                requestBuilder.Url(endpoint);
                requestBuilder.Headers(Headers.Of(headers));
                if (body != null)
                {
                    requestBuilder.Method(method, RequestBody.Create(MediaType.Parse(contentType), body));
                }
                else
                {
                    // GET gets no body; OkHttp requires one for methods such as POST, so those get
                    // an empty body.
                    requestBuilder.Method(method, method == "GET" ? null : RequestBody.Create(null, new byte[0]));
                }

                var call = httpClient.NewCall(requestBuilder.Build());
                var response = call.Execute();
                // Parameters are dropped, so "application/json; charset=utf-8" becomes
                // "application/json"; with no content type it falls back to octet-stream.
                var responseContentType = response.Body().ContentType() == null ? "application/octet-stream" : $"{response.Body().ContentType().Type()}/{response.Body().ContentType().Subtype()}";
                var content = response.Body().Bytes();
                // Always decoded as UTF-8, whatever charset the server declared; the raw bytes are
                // kept as well.
                var contentString = Encoding.UTF8.GetString(content);
                var requestString = endpoint.ToStringRequest(method, body, contentType, headers);
                body = null;
                // Any HTTP status, 4xx and 5xx included, completes the task normally; only
                // transport or parsing failures reach the catch.
                task.TrySetResult(new RestResponse((HttpStatusCode)response.Code(), contentString, content, responseContentType.ToContentType(), requestString));
            }
            catch (System.Exception ex)
            {
                task.TrySetException(ex);
            }

            // The AsyncTask result is unused; callers read the TaskCompletionSource.
            return null;
        }
    }
}
