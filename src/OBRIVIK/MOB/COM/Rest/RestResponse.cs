using System.Net;

namespace OBRIVIK.MOB.COM.Rest
{
    public class RestResponse
    {
        public RestResponse(HttpStatusCode code, string content, byte[] bytes, ContentType contentType, string request)
        {
            Code = code;
            Content = content;
            Bytes = bytes;
            ContentType = contentType;
            Request = request;
        }

        public HttpStatusCode Code { get; }

        /// <summary>
        /// The body read as UTF-8 text.
        /// </summary>
        public string Content { get; }

        public byte[] Bytes { get; }

        public ContentType ContentType { get; }

        /// <summary>
        /// The request as HTTP-style text, for logs.
        /// </summary>
        public string Request { get; }
    }
}
