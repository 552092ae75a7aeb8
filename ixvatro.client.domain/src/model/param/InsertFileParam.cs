using Newtonsoft.Json;
using System;
namespace ixvatro.client.domain.model.param
{
    /**
     * 新增文件参数封装类
     */
    [JsonObject]
    public class InsertFileParam
    {
        /// <summary>
        /// 文件所在文件夹ID
        ///【必填】
        /// </summary>
        [JsonProperty("folderId")]
        public long FolderId{get;set;}

        /// <summary>
        /// 文件类型：企业网盘(CLOUD_DISK)、分享文件(SHARING)、PC客户端上传文件(RELEASE)、文件收集(COLLECTION)、域文件(LDAP_DISK)
        ///【必填】
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Not marked required; when unset it is sent as 0.
        /// </summary>
        [JsonProperty("fileId")]
        public long FileId { get; set; }
        /// <summary>
        /// 文件名称
        ///【必填】
        /// </summary>
        [JsonProperty("name")]
        public string Name{get;set;}

        /// <summary>
        /// 文件修改时间
        ///【必填】
        /// </summary>
        [JsonProperty("lastModified")]
        public DateTime LastModified { get; set; }

        /// <summary>
        /// true:文件存在相同文件，本地选择忽略
        /// 【必填】
        /// </summary>
        [JsonProperty("ignoreSame")]
        public bool IgnoreSame { get; set; }

        /// <summary>
        /// true: 文件名重复自动重命名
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
        /// Nested FdfsFileInfo carrying group, name, size, md5 and qmd5. A null value is written as
        /// null.
        /// </summary>
        [JsonProperty("fast")]
        public FdfsFileInfo Fast { get; set; }

        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // LastModified is written by Json.NET as an ISO 8601 string, not as milliseconds.
            // Unset bools go out as false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
