using Newtonsoft.Json;
using System;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 文件上传完成接口参数封装类
    /// </summary>
    [JsonObject]
    public class UploadCompleteParam
    {
        /// <summary>
        /// 分段上传所需参数
        /// </summary>
        [JsonProperty("uploadId")]
        public string UploadId { get; set; }

        /// <summary>
        /// 文件所在父文件夹ID
        /// 【必填】
        /// </summary>
        [JsonProperty("folderId")]
        public long FolderId { get; set; }

        /// <summary>
        /// 文件名称
        /// 【必填】
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 文件大小
        /// 【必填】
        /// </summary>
        [JsonProperty("size")]
        public long Size { get; set; }

        /// <summary>
        /// 文件最后修改时间
        /// 【必填】
        /// </summary>
        [JsonProperty("lastModified")]
        public DateTime LastModified { get; set; }

        /// <summary>
        /// 操作端【必填】
        /// </summary> 
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 操作鉴权token
        /// </summary>
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// true:文件存在相同文件.客户端询问是否忽略 
        /// 【必填】
        /// </summary>
        [JsonProperty("ignoreSame")]
        public bool IgnoreSame { get; set; }

        /// <summary>
        /// true 文件名重复自动重命名
        /// 【必填】
        /// </summary>
        [JsonProperty("autoRename")]
        public bool AutoRename { get; set; }

        /// <summary>
        /// 如果修复文件
        /// 【必填】
        /// </summary>
        [JsonProperty("repaire")]
        public bool Repaire { get; set; }

        /// <summary>
        /// md5
        /// </summary>
        [JsonProperty("md5")]
        public string MD5 { get; set; }

        /// <summary>
        /// Sent alongside md5. Either one is null when not set.
        /// </summary>
        [JsonProperty("qmd5")]
        public string QMD5 { get; set; }

        /// <summary>
        /// Defaults to 0 and carries no required note.
        /// </summary>
        [JsonProperty("fileId")]
        public long FileId { get; set; }

        [JsonProperty("version")]
        public long Version { get; set; }

        [JsonProperty("boss")]
        public bool Boss { get; set; }

        /// <summary>
        /// linkId and shareId are 0 when unset and are still written, since no default-value
        /// handling is configured.
        /// </summary>
        [JsonProperty("linkId")]
        public long LinkId { get; set; }

        [JsonProperty("shareId")]
        public long ShareId { get; set; }
        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // LastModified goes out as an ISO 8601 string. Size is long, so values above
            // int.MaxValue (2,147,483,647) fit. Unset fileId and version are sent as 0, and boss
            // as false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
