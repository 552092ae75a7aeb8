using Newtonsoft.Json;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 查询文件列表参数
    /// </summary>
    [JsonObject]
    public class SubFilesParam
    {
        /// <summary>
        /// 列出文件夹及文件?[必填]
        ///
        /// </summary>  
        [JsonProperty("folder")]
        public bool IsFolder{get;set;}

        /// <summary>
        /// 父文件夹Id
        /// 默认0
        /// </summary>
        [JsonProperty("folderId")]
        public long FolderId{get;set;}

        /// <summary>
        /// 查询文件类型
        /// 文件支持CLOUD_DISK(企业云盘)、RELEASE(上传文件)、SHARING(分享文件)
        /// 有权限的文件夹目前只支持CLOUD_DISK(企业云盘)
        /// *【必填】
        /// </summary>
        [JsonProperty("type")]
        public string Type{get;set;}
        /// <summary>
        /// [可选]-查询结果最大条数(0表示没有限制)
        /// max>0
        /// </summary>
        [JsonProperty("max")]
        public int Max{get;set;}

        /// <summary>
        /// [可选]-表示用户想处理的文件(读写,传READ_WRITE;只读，传READ_ONLY;默认为读写)
        /// </summary>
        [JsonProperty("permission")]
        public string Permission { get; set; }

        /// <summary>
        /// 表示起始查询的文件、分享文件或者发布文件的文件ID，请注意用于翻页，以下场景均不需要此参数(默认为0):
        ///     第一次查询
        ///     查询带权限文件夹，不需要翻页
        ///     查询外链
        /// </summary>
        [JsonProperty("startFileId")]
        public long StartFileId{get;set;}
        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // With nothing set this writes folder false, folderId 0, max 0 (no limit) and
            // startFileId 0 (the first page), with type and permission as null. For later pages,
            // set StartFileId from the previous result.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
} 
