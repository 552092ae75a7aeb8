/*
 * Generic request envelope that wraps an operation's own parameters in Data beside shared
 * language, area, client time and sync-mode fields, serialized under the JSON keys shown.
 */
using Newtonsoft.Json;
using System;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 参数的封装类，所有参数类必须继承此类（除非参数类需要处理一些额外的东西）
    /// </summary>
    [JsonObject]
    public class BaseParam<T>
    {
        public BaseParam()
        {
            // Fully qualified because inside this class Lang names the property; as the only
            // constructor, it makes every new request carry the zh form unless changed.
            Lang = ixvatro.client.domain.model.param.Lang.zh.ToString();
        }
        /// <summary>
        /// 【可选】
        /// 支持国际化（zh：中文，jp：日本语，en：英语）
        /// </summary>
        [JsonProperty("lang")]
        public string Lang { get; set; }

        //区域Id【可选】
        [JsonProperty("areaId")]
        public int AreaId { get; set; }

        /// <summary>
        /// 系统时间 毫秒 【可选】
        /// </summary>
        [JsonProperty("clientTime")]
        public DateTime ClientTime { get; set; }

        /// <summary>
        /// 同步还是异步 true异步 false同步 
        /// </summary>
        [JsonProperty("async")]
        public bool IsAsync { get; set; }

        /// <summary>
        /// 封装接口需要的参数
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }

        /// <summary>
        /// Writes defaults too, so an unset AreaId appears as 0 and IsAsync as false.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
} 
