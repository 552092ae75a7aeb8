using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    public class LinkNewDTO
    {
        /// <summary>
        /// 外链ID
        /// </summary>
        public long linkId { get; set; }
        /// <summary>
        /// 外链代码
        /// </summary>
        public string linkCode { get; set; }
        /// <summary>
        /// 文件ID
        /// </summary>
        public long fileId { get; set; }
        /// <summary>
        /// 提取密码
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// 到期时间
        /// </summary>
        public long expirationTime { get; set; }
        /// <summary>
        /// 是否HTTPS
        /// </summary>
        public bool https { get; set; }
        /// <summary>
        /// 创建人名称
        /// </summary>
        public string createrName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public long createTime { get; set; }
        /// <summary>
        /// 类型 link remind
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 下载次数
        /// </summary>
        public int downCount { get; set; }
        /// <summary>
        /// 查看次数
        /// </summary>
        public int viewCount { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }
}
