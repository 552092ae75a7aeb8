/*
 * Turns request bodies into JSON text for RestSharp using Json.NET. It leaves out null and
 * default-valued members and writes dates in a fixed UTC pattern. RequestBuilder.PostRequest
 * assigns a new instance to each POST request it builds, before the body is added.
 */
using Newtonsoft.Json;
using RestSharp.Serializers;

namespace ixvatro.client.domain.service
{
    public class PelrafenSerializer : ISerializer
    {
        public const string DateFormatString = "yyyy-MM-ddTHH:mm:ssZ";
        public const string DefaultContentType = "application/json";

        public PelrafenSerializer()
        {
            this.ContentType = DefaultContentType;
        }

        /// <summary>
        /// Settings are built anew on each call. DefaultValueHandling.Ignore also drops false
        /// booleans and zero numbers, so such values are absent from the body rather than sent
        /// explicitly.
        /// </summary>
        public string Serialize(object obj)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TraceWriter = new NLogTraceWriter(),
                DefaultValueHandling = DefaultValueHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore,
                // The format ends in a literal Z, so times are turned to UTC before they are written.
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                DateFormatString = DateFormatString
            };
            return JsonConvert.SerializeObject(obj, settings);
        }

        /// <summary>
        /// Serialize does not read RootElement, Namespace or DateFormat; setting DateFormat does
        /// not change the written dates, which follow DateFormatString.
        /// </summary>
        public string RootElement { get; set; }

        public string Namespace { get; set; }

        public string DateFormat { get; set; }

        public string ContentType { get; set; }
    }
}
