using Newtonsoft.Json;
namespace ixvatro.client.domain.model.dto
{
    /// <summary>
    /// 文件DTO
    /// </summary>
    [JsonObject]
    public class FileNewDTO
    {
        /// <summary>
        /// 文件类型
        /// </summary>
        [JsonProperty("type")]
        public string type { get; set; }
        /// <summary>
        /// 文件ID
        /// </summary>
        [JsonProperty("fileId")]
        public long fileId { get; set; }

        /// <summary>
        /// 企业ID
        /// </summary>
        [JsonProperty("entId")]
        public long entId { get; set; }

        /// <summary>
        /// 所属用户
        /// </summary>
        [JsonProperty("userId")]
        public long userId { get; set; }

        /// <summary>
        /// 父文件夹ID
        /// </summary>
        [JsonProperty("parentId")]
        public long parentId { get; set; }

        /// <summary>
        /// 所在文件夹ID
        /// </summary>
        [JsonProperty("folderId")]
        public long folderId { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        [JsonProperty("name")]
        public string name { get; set; }

        /// <summary>
        /// 文件状态
        /// </summary>
        [JsonProperty("fileStatus")]
        public string fileStatus { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty("size")]
        public long size { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        [JsonProperty("lastModified")]
        public long lastModified { get; set; }

        /// <summary>
        /// 文件缩略图
        /// </summary>
        [JsonProperty("thumb")]
        public string thumb { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        [JsonProperty("deleted")]
        public string deleted { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [JsonProperty("remark")]
        public string remark { get; set; }

        /// <summary>
        /// 相对路径
        /// </summary>
        [JsonProperty("path")]
        public string path { get; set; }

        /// <summary>
        /// 完整路径
        /// </summary>
        [JsonProperty("fullPath")]
        public string fullPath { get; set; }

        /// <summary>
        /// 文件MD摘要
        /// </summary>
        [JsonProperty("md5")]
        public string md5 { get; set; }

        /// <summary>
        /// 文件快速摘要
        /// </summary>
        [JsonProperty("qmd5")]
        public string qmd5 { get; set; }

        /// <summary>
        /// 文件版本号
        /// </summary>
        [JsonProperty("version")]
        public long version { get; set; }

        /// <summary>
        /// 是否文件夹
        /// </summary>
        [JsonProperty("folder")]
        public bool folder { get; set; }

        /// <summary>
        /// 是否系统文件夹
        /// </summary>
        [JsonProperty("sysFolder")]
        public bool sysFolder { set; get; }

        /// <summary>
        /// 创建者Name
        /// </summary>
        [JsonProperty("createrName")]
        public string createrName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("createTime")]
        public long createTime { get; set; }

        /// <summary>
        /// qmd5文件存储标识
        /// </summary>
        [JsonProperty("qmd5Conflict")]
        public string qmd5Conflict { get; set; }

        /// <summary>
        /// 文件夹更新用户姓名
        /// </summary>
        [JsonProperty("updateUserName")]
        public string updateUserName { get; set; }

        /// <summary>
        /// 该文件夹下的文件总个数
        /// </summary>
        [JsonProperty("fileCount")]
        public long fileCount{get;set;}

        /// <summary>
        /// 该文件夹下的文件夹总个数
        /// </summary>
        [JsonProperty("folderCount")]
        public long folderCount{get;set;}

        /// <summary>
        /// 该文件夹设置的最大容量
        /// </summary>
        [JsonProperty("maxSize")]
        public long maxSize{get;set;}


        /// <summary>
        /// 权限类
        /// </summary>
        public PermissionDTO permissionDTO { get; set; }

        /// <summary>
        /// 转换状态
        /// 转换成功SUCCESS
        /// 转换中STATING
        /// 正在进入转换队列WAIT
        /// 转换失败FAILED
        /// </summary>
        public string convStatus { set; get; }

        /// <summary>
        /// 评论数
        /// </summary>
        public int commentCount { get; set; }

        /// <summary>
        /// 下载数
        /// </summary>
        public int downCount { get; set; }

        /// <summary>
        /// 浏览数
        /// </summary>
        public int viewCount { get; set; }
        /// <summary>
        /// 分享ID
        /// </summary>
        public long shareId { get; set; }
        /// <summary>
        /// 上传的时候是有的
        /// </summary>
        public string uploadId { get; set; }
        /// <summary>
        /// 存储节点
        /// </summary>
        public string storageNode { get; set; }
        /// <summary>
        /// 已经上传大小
        /// </summary>
        public long uploadedSize { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        public long expireTime { get; set; }

        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // The members from permissionDTO down to expireTime have no JsonProperty, so their C#
            // names are the keys. permissionDTO is a nested object and stays null when absent.
            // lastModified, createTime and expireTime are long, not DateTime. deleted is a string,
            // not a bool. Progress is uploadedSize over size: for example, 52,428,800 of
            // 104,857,600 is 50%. Unset counts and ids go out as 0, and strings as null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }

    /// <summary>
    /// Comment entry. It has no JsonProperty, so member names are the keys. createTime is a long,
    /// like FileNewDTO's, not a DateTime.
    /// </summary>
    public class CommentDTO
    {
        public long commentId { get; set; }

        public string commentBody { get; set; }

        public long createrId { get; set; }

        public string createrName { get; set; }

        public long createTime { get; set; }

        /// <summary>
        /// Unset commentBody and createrName are written as null.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }

    /// <summary>
    /// Label entry. Member names are the keys, and labelId and createrId default to 0.
    /// </summary>
    public class LabelDTO
    {
        public long labelId { get; set; }

        public string labelName { get; set; }

        public long createrId { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
