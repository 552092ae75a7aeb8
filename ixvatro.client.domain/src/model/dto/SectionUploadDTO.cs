/*
 * Maps the uploadId, uploadedSize and qmd5Conflict JSON keys to PascalCase properties; ToJson
 * writes them back under those keys, indented.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    [JsonObject]
    public class SectionUploadDTO
    {
        #region v3 
        /// <summary>
        /// 分片上传ID 7天内未上传完毕将失效
        /// </summary>
        [JsonProperty("uploadId")]
        public string UploadId { get; set; }

        /// <summary>
        /// 已上传文件大小
        /// </summary>
        [JsonProperty("uploadedSize")]
        public long UploadedSize { get; set; }

        /// <summary>
        /// 分块MD5冲突标识
        /// </summary>
        [JsonProperty("qmd5Conflict")]
        public bool Qmd5Conflict { get; set; }
        #endregion

        /// <summary>
        /// 转换为JSON字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Formatting resolves to Newtonsoft.Json.Formatting through the using directive, the
            // same enum the other DTOs name in full.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
