/*
 * Holds an enterprise's account record as read from JSON: identity and contact details, user and
 * storage limits paired with current usage, a status, and registration and expiry times, with
 * ToJson writing it back indented.
 */
using Newtonsoft.Json;
using System;
namespace ixvatro.client.domain.model.dto
{
    /// <summary>
    /// JsonObject with no member list means every public property is serialized; each JsonProperty
    /// name matches its C# name exactly.
    /// </summary>
    [JsonObject]
    public class EnterpriseDTO
    {
        [JsonProperty("entId")]
        public long entId { get; set; }
        [JsonProperty("prodKey")]
        public string prodKey { get; set; }
        [JsonProperty("entName")]
        public string entName { get; set; }
        [JsonProperty("contact")]
        public string contact { get; set; }
        [JsonProperty("phone")]
        public string phone { get; set; }
        [JsonProperty("fax")]
        public string fax { get; set; }
        [JsonProperty("mobile")]
        public string mobile { get; set; }
        [JsonProperty("address")]
        public string address { get; set; }
        [JsonProperty("mail")]
        public string mail { get; set; }
        [JsonProperty("postcode")]
        public string postcode { get; set; }
        [JsonProperty("website")]
        public string website { get; set; }
        [JsonProperty("maxUser")]
        public int maxUser { get; set; }
        [JsonProperty("logo")]
        public string logo { get; set; }
        [JsonProperty("empPwd")]
        public string empPwd { get; set; }
        /// <summary>
        /// Limits and usage come in pairs (maxUser/userCount, shareDiskSize/shareDiskUsed,
        /// personalDiskSize/personalDiskUsed, maxShareLinkDown/shareLinkDown); nothing here checks
        /// that usage stays within its limit.
        /// </summary>
        [JsonProperty("shareDiskSize")]
        public long shareDiskSize { get; set; }
        [JsonProperty("personalDiskSize")]
        public long personalDiskSize { get; set; }
        [JsonProperty("maxShareLinkDown")]
        public long maxShareLinkDown { get; set; }
        [JsonProperty("entStatus")]
        public string entStatus { get; set; }
        /// <summary>
        /// These two are DateTime rather than long like FileNewDTO's time fields, so the JSON value
        /// must be a date Newtonsoft can parse; an absent key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("registerTime")]
        public DateTime registerTime { get; set; }
        [JsonProperty("expirationTime")]
        public DateTime expirationTime { get; set; }
        [JsonProperty("userCount")]
        public int userCount { get; set; }
        [JsonProperty("shareDiskUsed")]
        public long shareDiskUsed { get; set; }
        [JsonProperty("personalDiskUsed")]
        public long personalDiskUsed { get; set; }
        [JsonProperty("shareLinkDown")]
        public long shareLinkDown { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }

}
