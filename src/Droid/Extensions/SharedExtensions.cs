/*
 * Turns RestRequest objects into the pieces of an HTTP call and runs that call through a retry
 * policy. Request classes mark properties with attributes, and reflection reads
 * RestHeaderAttribute and RestParameterAttribute properties into name-to-text maps. The body is
 * either the request serialized to JSON or its plain properties as form text. SharedExecute
 * validates the request first, then builds the query string, body and content type, and hands them
 * with the headers to a caller-supplied send delegate. ToStringRequest renders the same pieces as
 * HTTP-style text, and the content-type helpers convert between the ContentType enum and MIME
 * strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using OBRIVIK.MOB.COM.Rest;
using OBRIVIK.MOB.COM.Rest.Abstractions;
using OBRIVIK.MOB.COM.Rest.Helpers;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Services.RestClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Extensions
{
    public static class SharedExtensions
    {
        /// <summary>
        /// Validation may throw before any request is made. After it, the endpoint gets the query
        /// string, and GET requests carry neither a body nor a content type. The send delegate
        /// receives the upper-case method name, full endpoint, body bytes, content type, header map
        /// and cts, and is called again for each retry.
        /// </summary>
        public static async Task<RestResponse> SharedExecute(this Client client, RestRequest request,
            HttpMethod method, string endpoint,
            System.Threading.CancellationTokenSource cts,
            Func<string, string, byte[], string, Dictionary<string, string>, System.Threading.CancellationTokenSource, Task<RestResponse>> action)
        {
            request.CheckHeadersParametersAndProperties();

            endpoint = $"{endpoint}{request.GetParameterString()}";
            var body = method == HttpMethod.GET ? null : request.GetBodyOrDefault();
            var contentType = method == HttpMethod.GET ? null : request.GetContentTypeOrDefault();
            var headers = request.GetAttributes<RestHeaderAttribute>();

            // Retries cover a thrown HttpRequestException and responses with status 500; other
            // status codes are returned at once.
            var policy = Policy
                .Handle<System.Net.Http.HttpRequestException>()
                .OrResult<RestResponse>(response => response.Code == System.Net.HttpStatusCode.InternalServerError);            

            // Waits grow as 2^attempt seconds: with the default of 3 retries the delays are 2, 4
            // and 8 seconds, for up to four calls in all. When retries run out, a last 500
            // response is returned and a last exception is rethrown.
            return await policy
                .WaitAndRetryAsync(client.NumberOfRetries ?? 3, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(() =>
                    action(method.ToString().ToUpper(), endpoint, body, contentType, headers, cts));
        }

        /// <summary>
        /// Bools become "true"/"false". DateTime ends with its offset from "K": "Z" for UTC,
        /// "+02:00" style for local, nothing for Unspecified. Dates and other values use the
        /// invariant culture.
        /// </summary>
        public static string ToStringParameter(this object obj)
        {
            return obj switch
            {
                bool _ => Convert.ToString(obj).ToLower(),
                DateTime dt => dt.ToString("yyyy-MM-ddTHH:mm:ssK", System.Globalization.CultureInfo.InvariantCulture),
                _ => Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Joins RestParameterAttribute values, URL-encoded, as "?a=1&amp;b=x" in GetProperties
        /// order. It returns an empty string when none are set, so the endpoint stays unchanged.
        /// </summary>
        public static string GetParameterString(this RestRequest obj)
        {
            string parameters = string.Empty, separator = string.Empty;
            foreach (var parameter in obj.GetAttributes<RestParameterAttribute>())
            {
                // Only the value is escaped; the key is the attribute's Name as written. Values
                // arrive already formatted by ToStringParameter, so true becomes "true".
                parameters = $"{parameters}{separator}{parameter.Key}={Uri.EscapeDataString(parameter.Value)}";
                separator = "&";
            }

            if (string.IsNullOrEmpty(parameters))
            {
                return string.Empty;
            }

            return $"?{parameters}";
        }

        /// <summary>
        /// Reads the public properties that carry T, inherited attributes included, and skips those
        /// whose value is null. Each one goes into a map from the attribute's Name to its
        /// ToStringParameter text. A null request gives an empty map, and two properties with the
        /// same Name make Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, string> GetAttributes<T>(this RestRequest obj)
            where T : BaseAttribute
        {
            var attributes = new Dictionary<string, string>();
            if (obj != null)
            {
                var properties = obj.GetType().GetProperties();
                foreach (var propertyInfo in properties)
                {
                    var attribute = propertyInfo.GetCustomAttribute<T>(true);
                    if (attribute == null)
                    {
                        continue;
                    }

                    object valueObject = propertyInfo.GetValue(obj);
                    if (valueObject == null)
                    {
                        continue;
                    }

                    attributes.Add(attribute.Name, valueObject.ToStringParameter());
                }
            }

            return attributes;
        }

        public static string ToStringRequest(this string endpoint, string method, byte[] body, string contentType,
            Dictionary<string, string> headers)
        {
            endpoint = endpoint.Replace("http://", string.Empty).Replace("https://", string.Empty);
            var host = endpoint.Split('/')[0];
            var url = endpoint.Substring(host.Length);
            
            var request =
                $"{Environment.NewLine}{method} {url}{Environment.NewLine}Host: {host}{Environment.NewLine}";
            // The method is compared with the enum name "GET", so callers must pass upper-case
            // names, as SharedExecute does.
            if (method != HttpMethod.GET.ToString())
            {
                request = $"{request}Content-Type: {contentType}{Environment.NewLine}";
            }

            foreach (var header in headers)
            {
                request = $"{request}{header.Key}: {header.Value}{Environment.NewLine}";
            }

            if (method != HttpMethod.GET.ToString())
            {
                string bodyString = body == null ? string.Empty : Encoding.UTF8.GetString(body);
                // The body is re-indented by JToken only when contentType equals the text of
                // ContentType.Json. In that case a body that is empty or not valid JSON makes
                // JToken.Parse throw.
                var requestBody = contentType == ContentType.Json.ToString() ? JToken.Parse(bodyString).ToString() : bodyString;
                request = $"{request}{Environment.NewLine}{requestBody}";
            }

            return $"{request}{Environment.NewLine}";
        }

        /// <summary>
        /// Serializes with null values omitted and dates as yyyy-MM-ddTHH:mm:ssK.
        /// ShouldSerializeContractResolver decides which properties appear.
        /// </summary>
        public static string ToJson(this RestRequest obj)
        {
            var serializationSettings = new JsonSerializerSettings
            {
                ContractResolver = new ShouldSerializeContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
                DateFormatString = "yyyy-MM-ddTHH:mm:ssK"
            };

            var json = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.None, serializationSettings);
            // An object with nothing to serialize yields an empty string, so GetBodyOrDefault
            // sends an empty body rather than "{}".
            if (json == "{}")
            {
                return string.Empty;
            }

            return json;
        }

        /// <summary>
        /// Builds a form body from plain properties only. Null values, JsonIgnore properties and
        /// any property carrying a BaseAttribute (headers, parameters) are skipped. The key is the
        /// JsonProperty name when present; values are URL-encoded, e.g. "title=a%20b&amp;priority=2".
        /// </summary>
        public static string ToQueryParameterString(this RestRequest obj)
        {
            // A null request gives an empty string.
            string request = string.Empty;
            if (obj != null)
            {
                string separator = string.Empty;
                var properties = obj.GetType().GetProperties();
                foreach (var propertyInfo in properties)
                {
                    object valueObject = propertyInfo.GetValue(obj);
                    if (valueObject == null)
                    {
                        continue;
                    }

                    bool shouldBeJsonIgnored = propertyInfo.GetCustomAttribute<JsonIgnoreAttribute>(true) != null;
                    if (shouldBeJsonIgnored)
                    {
                        continue;
                    }

                    bool shouldBeRestIgnored = propertyInfo.GetCustomAttribute<BaseAttribute>(true) != null;
                    if (shouldBeRestIgnored)
                    {
                        continue;
                    }

                    string jsonPropertyName;
                    var jsonPropertyAttribute = propertyInfo.GetCustomAttribute<JsonPropertyAttribute>(true);
                    if (jsonPropertyAttribute == null)
                    {
                        jsonPropertyName = propertyInfo.Name;
                    }
                    else
                    {
                        jsonPropertyName = jsonPropertyAttribute.PropertyName;
                    }

                    request = $"{request}{separator}{jsonPropertyName}={Uri.EscapeDataString(valueObject.ToStringParameter())}";
                    separator = "&";
                }
            }

            return request;
        }

        /// <summary>
        /// Explicit Bytes win, then Body. Only when both are null is a body generated: JSON for
        /// Json, form text for Form, empty for the others. A null request gives null.
        /// </summary>
        public static byte[] GetBodyOrDefault(this RestRequest restRequest)
        {
            byte[] body = null;
            if (restRequest != null)
            {
                // Example: Json with Body and Bytes both null sends the ToJson output, and Json
                // with Body "x" sends the UTF-8 bytes of "x". Xml with both null sends an empty
                // array, not null.
                body = (restRequest.ContentType == ContentType.Json && restRequest.Body == null && restRequest.Bytes == null)
                    ? Encoding.UTF8.GetBytes(restRequest.ToJson()) :
                    (restRequest.ContentType == ContentType.Form && restRequest.Body == null && restRequest.Bytes == null)
                        ? Encoding.UTF8.GetBytes(restRequest.ToQueryParameterString()) :
                        restRequest.Bytes != null
                            ? restRequest.Bytes
                            : Encoding.UTF8.GetBytes(restRequest.Body ?? string.Empty);
            }

            return body;
        }

        public static string GetContentTypeOrDefault(this RestRequest restRequest)
        {
            var contentType = string.Empty;
            if (restRequest != null)
            {
                // An enum value with no MIME mapping makes ToContentTypeString throw here.
                contentType = restRequest.ContentType.ToContentTypeString();
            }

            return contentType;
        }

        /// <summary>
        /// Runs two checks on each public property in turn. Any property with a getter that is not
        /// marked JsonIgnore must pass IsNullable, even one without a header or parameter
        /// attribute; otherwise an ArgumentException names it. A property with
        /// RestRequiredAttribute whose value is null throws ArgumentNullException. The first
        /// failing property stops the scan, and a null request passes.
        /// </summary>
        public static void CheckHeadersParametersAndProperties(this RestRequest obj)
        {
            if (obj == null)
            {
                return;
            }

            var properties = obj.GetType().GetProperties();
            foreach (var propertyInfo in properties)
            {
                bool hasGetter = propertyInfo.GetGetMethod() != null;
                
                var shouldNotBeChecked = (propertyInfo.GetCustomAttribute<JsonIgnoreAttribute>(true) != null);
                bool isNullable = propertyInfo.IsNullable();
                if (hasGetter && !shouldNotBeChecked && !isNullable)
                {
                    throw new ArgumentException("All Headers, Parameters and Properties should be Nullables", propertyInfo.Name);
                }
                
                bool isRequired = (propertyInfo.GetCustomAttribute<RestRequiredAttribute>(true) != null);
                if (isRequired && propertyInfo.GetValue(obj) is null)
                {
                    // The single-string constructor takes this text as the parameter name, so the
                    // message travels there.
                    throw new ArgumentNullException($"{propertyInfo.Name} is required");
                }
            }
        }

        /// <summary>
        /// Decides by declared type, not by value: int, bool, double, decimal and DateTime are
        /// rejected, while string, int? and DateTime? are accepted.
        /// </summary>
        public static bool IsNullable(this PropertyInfo property)
        {
            var propertyType = property.PropertyType;
            return !propertyType.IsPrimitive && !(new Type[] { typeof(decimal), typeof(DateTime) }).Contains(propertyType) && Convert.GetTypeCode(propertyType) == TypeCode.Object;
        }

        /// <summary>
        /// Each ContentType member listed maps to one MIME string, and any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string ToContentTypeString(this ContentType contentType)
        {
            switch (contentType)
            {
                case ContentType.Json:
                    return "application/json";
                case ContentType.Form:
                    return "application/x-www-form-urlencoded";
                case ContentType.JavaScript:
                    return "application/javascript";
                case ContentType.XML:
                    return "application/xml";
                case ContentType.Zip:
                    return "application/zip";
                case ContentType.ZipCompressed:
                    return "application/x-zip-compressed";
                case ContentType.Pdf:
                    return "application/pdf";
                case ContentType.Sql:
                    return "application/sql";
                case ContentType.LdJson:
                    return "application/ld+json";
                case ContentType.Mpeg:
                    return "audio/mpeg";
                case ContentType.Vorbis:
                    return "audio/vorbis";
                case ContentType.FormData:
                    return "multipart/form-data";
                case ContentType.Css:
                    return "text/css";
                case ContentType.Html:
                    return "text/html";
                case ContentType.Csv:
                    return "text/csv";
                case ContentType.Text:
                    return "text/plain";
                case ContentType.Png:
                    return "image/png";
                case ContentType.Jpeg:
                    return "image/jpeg";
                case ContentType.Gif:
                    return "image/gif";
                case ContentType.Octet:
                    return "application/octet-stream";
                case ContentType.CsvApp:
                    return "application/csv";
                case ContentType.XExcel:
                    return "application/vnd.ms-excel";
                default:
                    throw new ArgumentOutOfRangeException(nameof(contentType));
            }
        }

        /// <summary>
        /// Parameters after ';' are dropped, so "application/json; charset=utf-8" maps to Json.
        /// Matching is exact and case-sensitive, so "Application/JSON" or an unlisted type throws
        /// ArgumentOutOfRangeException, and a null string throws on Split.
        /// </summary>
        public static ContentType ToContentType(this string contentType)
        {
            contentType = contentType.Split(';')[0];
            switch (contentType)
            {
                case "application/csv":
                    return ContentType.CsvApp;
                case "application/javascript":
                    return ContentType.JavaScript;
                case "application/json":
                    return ContentType.Json;
                case "application/ld+json":
                    return ContentType.LdJson;
                case "application/octet-stream":
                    return ContentType.Octet;
                case "application/pdf":
                    return ContentType.Pdf;
                case "application/sql":
                    return ContentType.Sql;
                case "application/vnd.ms-excel":
                    return ContentType.XExcel;
                case "application/x-www-form-urlencoded":
                    return ContentType.Form;
                case "application/x-zip-compressed":
                    return ContentType.ZipCompressed;
                case "application/xml":
                    return ContentType.XML;
                case "application/zip":
                    return ContentType.Zip;
                case "audio/mpeg":
                    return ContentType.Mpeg;
                case "audio/vorbis":
                    return ContentType.Vorbis;
                case "image/gif":
                    return ContentType.Gif;
                case "image/jpeg":
                    return ContentType.Jpeg;
                case "image/png":
                    return ContentType.Png;
                case "multipart/form-data":
                    return ContentType.FormData;
                case "text/css":
                    return ContentType.Css;
                case "text/csv":
                    return ContentType.Csv;
                case "text/html":
                    return ContentType.Html;
                case "text/plain":
                    return ContentType.Text;
                default:
                    throw new ArgumentOutOfRangeException(nameof(contentType));
            }
        }

        // Copies the stream into a byte array in 16kB chunks
        public static byte[] ToByteArray(this Stream stream)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                // Reads from the stream's current position until Read returns 0. The source stream
                // is neither rewound nor disposed.
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }

                return ms.ToArray();
            }
        }
    }
}
