/*
 * Describes a stored file by group, name, size and both digests; InsertFileParam carries it in its
 * fast field, and ToJson writes it under these lowercase keys.
 */
using Newtonsoft.Json;
namespace ixvatro.client.domain.model.param
{
    [JsonObject]
    public class FdfsFileInfo
    {
        [JsonProperty("group")]
        public string Group{get;set;}

        [JsonProperty("name")]
        public string Name{get;set;}

        [JsonProperty("size")]
        public long Size{get;set;}

        [JsonProperty("md5")]
        public string MD5 { get; set; }

        [JsonProperty("qmd5")]
        public string QMD5 { get; set; }


        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
