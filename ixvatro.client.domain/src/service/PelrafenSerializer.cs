using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp.Serializers;

namespace ixvatro.client.domain.service
{
    /// <summary>
    /// JSON serializer for POST bodies, set on each request by RequestBuilder.PostRequest.
    /// </summary>
    public class PelrafenSerializer : ISerializer
    {
        public const string DateFormatString = "yyyy-MM-ddTHH:mm:ssZ";
        public const string DefaultContentType = "application/json";

        public PelrafenSerializer()
        {
            this.ContentType = DefaultContentType;
        }

        public string Serialize(object obj)
        {
            ITraceWriter nLogTraceWriter = new NLogTraceWriter();
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TraceWriter = nLogTraceWriter,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore,
                // The format ends in a literal Z, so times are turned to UTC before they are written.
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                DateFormatString = DateFormatString
            };
            var response = JsonConvert.SerializeObject(obj, settings);
            return response;
        }

        public string RootElement { get; set; }

        public string Namespace { get; set; }

        public string DateFormat { get; set; }

        public string ContentType { get; set; }
    }
}
