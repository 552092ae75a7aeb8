using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    [JsonObject]
    public class NonceDTO
    {
        /// <summary>
        /// 扩展数据
        /// </summary>
        public string nonce { get; set; }

        /// <summary>
        /// 散列键值
        /// </summary>
        public string hashKey { get; set; }

        /// <summary>
        /// User-Agent
        /// </summary>
        public string agent { get; set; }

        /// <summary>
        /// 转换为JSON字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }
}
