/*
 * Newtonsoft.Json model of logon data that maps camelCase JSON keys such as userId and ut to
 * PascalCase properties; ToJson writes them back under the same keys, indented.
 */
using Newtonsoft.Json;

using System;

namespace ixvatro.client.domain.model.dto
{
    [JsonObject]
    public class LogonDTO
    {
        /// <summary>
        /// Ids here are strings, while UserNewDTO holds userId and entId as long.
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("entId")]
        public string EntId { get; set; }

        [JsonProperty("account")]
        public string Account { get; set; }

        [JsonProperty("areaName")]
        public string AreaName { get; set; }

        [JsonProperty("areaId")]
        public string AreaId { get; set; }

        [JsonProperty("ut")]
        public string UT { get; set; }

        /// <summary>
        /// An absent vip key leaves VIP false.
        /// </summary>
        [JsonProperty("vip")]
        public bool VIP { get; set; }

        [JsonProperty("pwd")]
        public string PWD { get; set; }

        /// <summary>
        /// Parsed as a DateTime; if absent from the JSON it stays DateTime.MinValue.
        /// </summary>
        [JsonProperty("updateTime")]
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        [JsonProperty("userType")]
        public int UserType { get; set; }

        /// <summary>
        /// 绑定认证标识
        /// </summary>
        [JsonProperty("bindAuth")]
        public bool BindAuth { get; set; }

        /// <summary>
        /// 开启认证标识
        /// </summary>
        [JsonProperty("openAuth")]
        public bool OpenAuth { get; set; }

        /// <summary>
        /// 修改密码状态 0：不需要修改密码 1:首次登录不需要修改 2:需要修改
        /// </summary>
        [JsonProperty("requiredModifyPassword")]
        public int RequiredModifyPassword { get; set; }

        /// <summary>
        /// 转换为JSON字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Keys in the output follow the JsonProperty names rather than the C# property names,
            // so the JSON round-trips.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }
}
