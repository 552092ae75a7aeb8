using Newtonsoft.Json;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 获取动态密码参数封装类
    /// </summary>
    [JsonObject]
    public class DynamicPwdParam
    {
        /// <summary>
        /// 用户ID
        ///【必填】
        /// </summary>
        [JsonProperty("userID")]
        public long UserID{get;set;}
        /// <summary>
        /// 明文密码
        ///【必填】
        /// </summary>
        [JsonProperty("password")]
        public string Password{get;set;}
    }
}
