using Newtonsoft.Json;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 下载前检验接口参数封装类
    /// </summary>
    [JsonObject]
    public class DownloadCheckParam
    {
        /// <summary>
        /// 文件ID
        ///【必填】
        /// </summary>
        [JsonProperty("fileId")]
        public long FileId { get; set; }

        /// <summary>
        /// 下载文件的类型
        ///【必填】
        /// 文件类型常量【CLOUD_DISK、SHARING、RELEASE、COLLECTION】
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 【必填】
        /// 操作端
        /// 【CLOUD、OSDOC、TXDOC】分别对应：即企业云盘、关联文档操作、在线模板文档
        /// </summary>
        [JsonProperty("permission")]
        public string Permission { get; set; }

        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // An unset FileId goes out as 0 and an unset Type or Permission as null, since no null
            // or default handling is configured. Values are sent as given, with no check against
            // the listed constants.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
