/*
 * Carries six space counters: a size, used and available figure for the enterprise store and the
 * same three for personal storage.
 */
using Newtonsoft.Json;
namespace ixvatro.client.domain.model.dto
{
    /// <summary>
    /// 企业空间信息DTO的返回类
    /// </summary>
    [JsonObject]
    public class DisksiseDTO
    {
        /// <summary>
        /// Each counter is a long and stays 0 when its key is absent; the class keeps all three
        /// figures independent and never derives available from size and used.
        /// </summary>
        [JsonProperty("entFileSize")]
        public long entFileSize{get;set;}

        [JsonProperty("entFileUsed")]
        public long entFileUsed{get;set;}

        [JsonProperty("entFileAvailable")]
        public long entFileAvailable{get;set;}

        [JsonProperty("personalFileSize")]
        public long personalFileSize{get;set;}

        [JsonProperty("personalFileUsed")]
        public long personalFileUsed{get;set;}

        [JsonProperty("personalFileAvailable")]
        public long personalFileAvailable{get;set;}

        /// <summary>
        /// 返回json字符串
        /// {"entFileSize":0,"entFileUsed":0,"entFileAvailable":0,"personalFileSize":0,
        /// "personalFileUsed":0,"personalFileAvailable":0}
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
