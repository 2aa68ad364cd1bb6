// Stand-in for Square.OkHttp (OkHttp 2.x): Call.Execute really performs the request through System.Net.Http.HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Java.Util.Concurrent;
using Javax.Net.Ssl;

namespace OkHttp
{
    public class OkHttpClient
    {
        internal TimeSpan connectTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// The SSL factory and connection specs are only stored; Execute never applies them, unlike
        /// OkHttp, which uses them for TLS.
        /// </summary>
        internal SSLSocketFactory sslSocketFactory;
        internal IList<ConnectionSpec> connectionSpecs;

        public OkHttpClient SetSslSocketFactory(SSLSocketFactory factory)
        {
            sslSocketFactory = factory;
            return this;
        }

        public SSLSocketFactory GetSslSocketFactory() => sslSocketFactory;

        public OkHttpClient SetConnectionSpecs(IList<ConnectionSpec> specs)
        {
            connectionSpecs = specs;
            return this;
        }

        /// <summary>
        /// Minutes, hours and days all fall to the seconds factor here, unlike OkHttp, which
        /// converts with the given unit; for example 2 minutes becomes 2 seconds.
        /// </summary>
        public void SetConnectTimeout(long timeout, TimeUnit unit) =>
            connectTimeout = timeout == 0 ? System.Threading.Timeout.InfiniteTimeSpan
                : TimeSpan.FromTicks(unit switch { TimeUnit.Nanoseconds => timeout / 100, TimeUnit.Microseconds => timeout * 10, TimeUnit.Milliseconds => timeout * 10000, _ => timeout * 10000000 });

        public Call NewCall(Request request) => new Call(this, request);
    }

    public class Call
    {
        readonly OkHttpClient client;
        readonly Request request;

        internal Call(OkHttpClient client, Request request)
        {
            this.client = client;
            this.request = request;
        }

        public Response Execute()
        {
            using var http = new HttpClient(new SocketsHttpHandler { ConnectTimeout = client.connectTimeout, AutomaticDecompression = DecompressionMethods.GZip });
            using var message = new HttpRequestMessage(new HttpMethod(request.method), request.url);
            if (request.body != null)
            {
                message.Content = new ByteArrayContent(request.body.content);
                if (request.body.contentType != null)
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(request.body.contentType.text);
            }
            foreach (var header in request.headers.pairs)
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && !header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
            // Network failures surface as HttpRequestException from HttpClient rather than the
            // IOException OkHttp throws.
            using var response = http.Send(message);
            var bytes = new MemoryStream();
            response.Content.ReadAsStream().CopyTo(bytes);
            var type = response.Content.Headers.ContentType;
            return new Response((int)response.StatusCode, new ResponseBody(type == null ? null : MediaType.Parse(type.ToString()), bytes.ToArray()));
        }
    }

    public enum TlsVersion
    {
        Tls12
    }

    public class ConnectionSpec
    {
        public static readonly ConnectionSpec ModernTls = new ConnectionSpec(), CompatibleTls = new ConnectionSpec(), Cleartext = new ConnectionSpec();
        TlsVersion[] tlsVersions;

        public class Builder
        {
            readonly ConnectionSpec spec;

            public Builder(ConnectionSpec spec) => this.spec = new ConnectionSpec { tlsVersions = spec.tlsVersions };

            public Builder TlsVersions(params TlsVersion[] versions)
            {
                spec.tlsVersions = versions;
                return this;
            }

            public ConnectionSpec Build() => spec;
        }
    }

    public class Request
    {
        internal string url, method = "GET";
        internal Headers headers = Headers.Of(new Dictionary<string, string>());
        internal RequestBody body;

        public class Builder
        {
            readonly Request request = new Request();

            public Builder Url(string url)
            {
                request.url = url;
                return this;
            }

            public Builder Headers(Headers headers)
            {
                request.headers = headers;
                return this;
            }

            public Builder Method(string method, RequestBody body)
            {
                request.method = method;
                request.body = body;
                return this;
            }

            public Builder Get() => Method("GET", null);

            /// <summary>
            /// A request without a URL is built here; OkHttp's Build throws when no URL was set.
            /// </summary>
            public Request Build() => request;
        }
    }

    public class Headers
    {
        internal readonly Dictionary<string, string> pairs;

        Headers(IDictionary<string, string> headers) => pairs = new Dictionary<string, string>(headers);

        public static Headers Of(IDictionary<string, string> headers) => new Headers(headers);
    }

    public class RequestBody
    {
        internal MediaType contentType;
        internal byte[] content;

        public static RequestBody Create(MediaType contentType, byte[] content) => new RequestBody { contentType = contentType, content = content };
    }

    public class MediaType
    {
        internal string text, type, subtype;

        public static MediaType Parse(string mediaType)
        {
            // Text without a slash throws IndexOutOfRangeException here, whereas OkHttp 2's
            // MediaType.Parse returns null.
            var parts = mediaType.Split(';')[0].Split('/');
            return new MediaType { text = mediaType, type = parts[0].Trim().ToLowerInvariant(), subtype = parts[1].Trim().ToLowerInvariant() };
        }

        public string Type() => type;

        public string Subtype() => subtype;
    }

    public class Response
    {
        readonly int code;
        readonly ResponseBody body;

        internal Response(int code, ResponseBody body)
        {
            this.code = code;
            this.body = body;
        }

        public int Code() => code;

        public ResponseBody Body() => body;
    }

    public class ResponseBody
    {
        readonly MediaType contentType;
        readonly byte[] bytes;

        internal ResponseBody(MediaType contentType, byte[] bytes)
        {
            this.contentType = contentType;
            this.bytes = bytes;
        }

        public MediaType ContentType() => contentType;

        public byte[] Bytes() => bytes;
    }
}
