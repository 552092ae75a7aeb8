/*
 * Holds login request data: LogonParam carries account, passwords and mode under named JSON keys,
 * while NonceParam has no attributes, so its property names serialize unchanged.
 */
using Newtonsoft.Json;
using ixvatro.client.domain.model.param;
using System;

namespace ixvatro.client.domain.parameter
{
    /// <summary>
    /// Password and LDAPPassword are separate fields; Mode tells how Password is to be read, and
    /// nothing here checks that Mode is one of the listed values.
    /// </summary>
    [JsonObject]
    public class LogonParam
    {
        /// <summary>
        /// 账号
        /// </summary>
        [JsonProperty("account")]
        public string Account { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// 域账号密码
        /// </summary>
        [JsonProperty("ldapPassword")]
        public string LDAPPassword { get; set; }

        /// <summary>
        /// 加密方式
        /// PASSWORD:明文模式
        /// NODELAY:密文模式,无延时认证
        /// </summary>
        [JsonProperty("mode")]
        public string Mode { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        [JsonProperty("clientTime")]
        public DateTime ClientTime { get; set; }

        //代理类【可选】
        [JsonProperty("agent")]
        public string Agent { get; set; }

        /// <summary>
        /// 外部OCID【可选】
        /// 使用外部单点登录时，此参数传对接应用的appkey
        /// 平台代登录应用时，传对接应用的APP_KEY
        /// </summary>
        [JsonProperty("OCID")]
        public string OCID { get; set; }

        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Writes every property with indentation, password fields included, and the OCID key
            // stays uppercase as its attribute gives it.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }

    /// <summary>
    /// All four fields are plain public strings with lowercase names: nonce, hashKey, passwordV3
    /// and agent.
    /// </summary>
    public class NonceParam
    {
        public string nonce { get; set; }
        public string hashKey { get; set; }
        public string passwordV3 { get; set; }

        public string agent { get; set; }
    }
}
