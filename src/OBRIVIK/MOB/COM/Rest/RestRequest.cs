using Newtonsoft.Json;

namespace OBRIVIK.MOB.COM.Rest
{
    /// <summary>
    /// Base of every request: its properties become headers, query parameters and body fields.
    /// </summary>
    public class RestRequest
    {
        [JsonIgnore]
        public ContentType ContentType { get; set; }

        /// <summary>
        /// Raw body text; when it and Bytes are null the body is built from the properties.
        /// </summary>
        [JsonIgnore]
        public string Body { get; set; }

        [JsonIgnore]
        public byte[] Bytes { get; set; }
    }
}
