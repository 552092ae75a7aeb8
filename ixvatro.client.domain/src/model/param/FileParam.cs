using Newtonsoft.Json;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 文件参数封装类
    /// </summary>
    [JsonObject]
    public class FileParam
    {
        /// <summary>
        /// 文件ID
        ///【必填】
        /// </summary>
        [JsonProperty("fileId")]
        public long fileId { get; set; }

        /// <summary>
        /// 类型：企业网盘(CLOUD_DISK)、分享文件(SHARING)、PC客户端上传文件(RELEASE)、文件收集(COLLECTION)、域文件(LDAP_DISK)
        ///【必填】
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 文件版本号
        ///【必填】
        /// </summary>
        [JsonProperty("version")]
        public long version { get; set; }

        /// <summary>
        /// 文件所在文件夹id
        /// 【必填】
        /// </summary>
        [JsonProperty("folderId")]
        public long FolderId{get;set;}
    }
}
