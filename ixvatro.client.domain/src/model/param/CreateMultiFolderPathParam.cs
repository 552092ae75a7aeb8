using Newtonsoft.Json;
using System.Collections.Generic;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 参数封装类
    /// </summary>
    [JsonObject]
    public class CreateMultiFolderPathParam
    {
        /// <summary>
        /// 文件所在的父文件夹ID
        /// 【必填】
        /// </summary>
        [JsonProperty("parentId")]
        public string ParentId { get; set; }

        /// <summary>
        /// 文件类型：企业网盘(CLOUD_DISK)、分享文件(SHARING)、PC客户端上传文件(RELEASE)、文件收集(COLLECTION)
        /// 【必填】
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// paths 想要创建的目录路径列表
        /// 【必填】
        /// </summary>
        [JsonProperty("paths")]
        public List<string> Paths { get; set; }

        /// <summary>
        /// 文件收集文件夹设置最大容量 单位B，例如 1G= 1x1024x1024x1024
        /// </summary>
        [JsonProperty("maxSize")]
        public long MaxSize { get; set; }

        /// <summary>
        /// true:文件夹存在相同文件夹，本地选择忽略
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
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Same keys as CreateMultiFolderNameParam, except that "paths" replaces "folderNames".
            // Each path string is sent as given, with no splitting here. MaxSize is in bytes: 512
            // MB is 512 x 1024 x 1024 = 536,870,912.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
