using Newtonsoft.Json;
namespace ixvatro.client.domain.model.dto
{
    /// <summary>
    /// 文件下载的返回类
    /// </summary>
    [JsonObject]
    public class DownloadDTO
    {
        /// <summary>
        /// 下载地址
        /// </summary>
        [JsonProperty("url")]
        public string URL { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 文件MD5
        /// </summary>
        [JsonProperty("md5")]
        public string MD5 { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty("size")]
        public long Size { get; set; }

        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Size is long, so values above int.MaxValue (2,147,483,647) parse without overflow. A
            // missing url or md5 stays null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
