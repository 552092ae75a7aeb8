/*
 * Identifies one file version by ID and version number; RemoveFileParam sends a list of these.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.param
{
    [JsonObject]
    public class FileIdParam
    {
        /// <summary>
        /// Kept so object initializers and Newtonsoft can build the type; with no JsonConstructor
        /// attribute, Newtonsoft uses this public parameterless constructor.
        /// </summary>
        public FileIdParam()
        {

        }

        public FileIdParam(long fileId, long version)
        {
            FileId = fileId;
            Version = version;
        }

        /// <summary>
        /// 文件ID
        /// 【必填】
        /// </summary>
        [JsonProperty("fileId")]
        public long FileId { get; set; }

        /// <summary>
        /// 版本
        /// 【必填】
        /// </summary>
        [JsonProperty("version")]
        public long Version { get; set; }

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
