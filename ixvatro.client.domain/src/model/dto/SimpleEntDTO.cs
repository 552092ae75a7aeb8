/*
 * Maps the entId, entName, logo and txtLogo JSON keys to PascalCase properties; ToJson writes them
 * back under the same keys, indented.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    [JsonObject]
    public class SimpleEntDTO
    {
        /// <summary>
        /// 企业ID
        /// </summary>
        [JsonProperty("entId")]
        public long EntId { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        [JsonProperty("entName")]
        public string EntName { get; set; }

        /// <summary>
        /// 企业照片
        /// </summary>
        [JsonProperty("logo")]
        public string Logo { get; set; }

        /// <summary>
        /// 文字logo标识
        /// </summary>
        [JsonProperty("txtLogo")]
        public bool TxtLogo { get; set; }

        /// <summary>
        /// 转换为JSON字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // TxtLogo is written as a JSON boolean and EntId as a number, following their C#
            // types.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
