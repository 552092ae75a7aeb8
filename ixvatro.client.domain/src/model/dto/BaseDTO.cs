/*
 * Generic response envelope: a string status code plus a payload of type T, read by
 * Newtonsoft.Json from the statusCode and data keys and able to serialize itself back.
 */
using Newtonsoft.Json;
namespace ixvatro.client.domain.model.dto
{
    /// <summary>
    /// 企业云开放平台返回给SDK端公共json
    /// 泛型漏洞：可能返回的结果是无法预测的，如果采用泛型的方式在获取解析对象时需要进行约束
    /// </summary>
    public class BaseDTO<T>
    {
        /// <summary>
        /// 错误码 0-无错误 
        /// </summary>
        [JsonProperty("statusCode")]
        public string StatusCode
        {
            get
            {
                return _statusCode;
            }
            set
            {
                _statusCode = value;
            }
        }

        /// <summary>
        /// Starts at DomainConst.OK, so a response whose JSON lacks statusCode keeps this value
        /// instead of null.
        /// </summary>
        private string _statusCode = DomainConst.OK;

        /// <summary>
        /// 回传数据
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }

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
