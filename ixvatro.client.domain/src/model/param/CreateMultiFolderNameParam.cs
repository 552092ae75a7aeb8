using Newtonsoft.Json;
using System.Collections.Generic;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 参数封装类
    /// 【必填】
    /// </summary>
    [JsonObject]
    public class CreateMultiFolderNameParam
    {
        /// <summary>
        /// 文件所在的父文件夹ID
        /// 【必填】
        /// </summary>
        [JsonProperty("parentId")]
        public string parentId { get; set; }

        /// <summary>
        /// 文件类型：企业网盘(CLOUD_DISK)、分享文件(SHARING)、PC客户端上传文件(RELEASE)、文件收集(COLLECTION)
        /// 【必填】
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 文件夹名称列表
        /// 【必填】
        /// </summary>
        [JsonProperty("folderNames")]
        public List<string> folderNames { get; set; }

        /// <summary>
        /// 文件收集文件夹设置最大容量 单位B，例如 1G= 1x1024x1024x1024
        /// </summary>
        [JsonProperty("maxSize")]
        public long maxSize { get; set; }

        /// <summary>
        /// true:文件夹存在相同文件夹，本地选择忽略
        /// 【必填】
        /// </summary>
        [JsonProperty("ignoreSame")]
        public bool ignoreSame { get; set; }

        /// <summary>
        /// true: 文件名重复自动重命名
        /// </summary>
        [JsonProperty("autoRename")]
        public bool autoRename { get; set; }

        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // parentId is a string and goes out quoted. A null folderNames list is written as null
            // and an empty one as []. maxSize is in bytes: 2 GB is 2,147,483,648, which exceeds
            // int but fits the long field.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
