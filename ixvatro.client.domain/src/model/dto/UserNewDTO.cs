/*
 * Newtonsoft.Json model of a user record that maps camelCase keys to PascalCase properties; ToJson
 * writes them back under the same keys, indented. Ids, sizes and times are long, while gender,
 * userStatus and onlineStatus are strings.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    [JsonObject]
    public class UserNewDTO
    {
        /// <summary>
        /// Ids are long here, unlike the string ids in LogonDTO.
        /// </summary>
        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("entId")]
        public long EntId { get; set; }

        [JsonProperty("deptId")]
        public long DeptId { get; set; }

        [JsonProperty("deptName")]
        public string DeptName { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("realName")]
        public string RealName { get; set; }

        /// <summary>
        /// An int code; the UserType class holds int constants 1 to 3 of the same type.
        /// </summary>
        [JsonProperty("userType")]
        public int UserType { get; set; }

        [JsonProperty("empNum")]
        public string EmpNum { get; set; }

        [JsonProperty("jobTitle")]
        public string JobTitle { get; set; }

        [JsonProperty("mail")]
        public string Mail { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("mobile")]
        public string Mobile { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("age")]
        public int Age { get; set; }

        /// <summary>
        /// Birthday is a long, like joinTime and lastLoginTime, not a DateTime, so the JSON must
        /// carry a number.
        /// </summary>
        [JsonProperty("birthday")]
        public long Birthday { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("major")]
        public string Major { get; set; }

        [JsonProperty("hobby")]
        public string Hobby { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }

        [JsonProperty("signature")]
        public string Signature { get; set; }

        [JsonProperty("diskEnabled")]
        public bool DiskEnabled { get; set; }

        /// <summary>
        /// DiskSize and DiskUsed are both long, and no check ties one to the other.
        /// </summary>
        [JsonProperty("diskSize")]
        public long DiskSize { get; set; }

        [JsonProperty("userStatus")]
        public string UserStatus { get; set; }

        [JsonProperty("locked")]
        public bool Locked { get; set; }

        [JsonProperty("joinTime")]
        public long JoinTime { get; set; }

        [JsonProperty("createUserName")]
        public string CreateUserName { get; set; }

        [JsonProperty("lastLoginTime")]
        public long LastLoginTime { get; set; }

        [JsonProperty("diskUsed")]
        public long DiskUsed { get; set; }

        /// <summary>
        /// MailAuthed and MobileAuthed are long rather than bool, so the JSON number is kept as
        /// sent.
        /// </summary>
        [JsonProperty("mailAuthed")]
        public long MailAuthed { get; set; }

        [JsonProperty("mobileAuthed")]
        public long MobileAuthed { get; set; }

        [JsonProperty("userFrom")]
        public string UserFrom { get; set; }

        /// <summary>
        /// A plain string; this type does not limit it to the OnlineStatus values.
        /// </summary>
        [JsonProperty("onlineStatus")]
        public string OnlineStatus { get; set; }

        /// <summary>
        /// 常用联系人标识
        /// </summary>
        [JsonProperty("usualContact")]
        public bool UsualContact { get; set; }

        /// <summary>
        /// 转换为JSON字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Every property is written, including zero ids and null strings, since no ignore
            // settings are given.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }
}
