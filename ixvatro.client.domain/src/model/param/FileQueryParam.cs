/*
 * Builds a paged file query: it inherits skipResults and maxResults from PageQueryParam and adds
 * folder, type, ordering, search, document-type and share filters, all sent as one flat JSON
 * object.
 */
using Newtonsoft.Json;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 文件查询参数封装类
    /// </summary>
    [JsonObject]
    public class FileQueryParam : PageQueryParam
    {
        /// <summary>
        /// 文件类型：企业网盘(CLOUD_DISK)、分享文件(SHARING)、PC客户端上传文件(RELEASE)、文件收集(COLLECTION)、域文件(LDAP_DISK)
        /// 【必填】
        /// </summary>
        [JsonProperty("type")]
        public string Type{get;set;}

        /// <summary>
        /// 文件所在文件夹id
        /// 【必填】
        /// </summary>
        [JsonProperty("folderId")]
        public long FolderId{get;set;}

        /// <summary>排序 </summary> 
        [JsonProperty("order")] 
        public Order Order{get;set;}

        /// <summary>
        /// 筛选关键词 
        /// 可搜索文件名以及备注(备注在上传文件的时候填入 tag 参数中会被保存)
        /// </summary> 
        [JsonProperty("searchKey")] 
        public string SearchKey{get;set;}

        /// <summary>
        /// 文件类型（doc, xls, ppt, pdf, image, voice, video, other) 
        /// </summary>
        [JsonProperty("docType")] 
        public string DocType{get;set;}

        /// <summary>
        /// 回收站恢复文件夹ID 
        /// </summary>
        [JsonProperty("linkId")] 
        public long LinkId{get;set;}

        /// <summary>
        /// This Lang has no default, unlike BaseParam's, so it serializes as null unless set.
        /// </summary>
        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("fileId")]
        public long FileId { get; set; }

        [JsonProperty("mode")]
        public string Mode { get; set; }

        /// <summary>
        /// Skip and Max are long paging values separate from the inherited int SkipResults and
        /// MaxResults; setting one pair leaves the other untouched, and both pairs are serialized.
        /// </summary>
        [JsonProperty("skip")]
        public long Skip { get; set; }

        [JsonProperty("max")]
        public long Max { get; set; }

        [JsonProperty("shareId")]
        public long ShareId { get; set; }

        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }

    /// <summary>
    /// GetFileParam, GetFilesByFolder and order carry no JSON attributes, so their property names
    /// are the names written to JSON.
    /// </summary>
    public class GetFileParam
    {
        public long entId { get; set; }

        public long fileId { get; set; }

        public string fileType { get; set; }

        public long userId { get; set; }
    }

    public class GetFilesByFolder
    {
        public long entId { get; set; }

        public long userId { get; set; }

        public string fileType { get; set; }

        /// <summary>
        /// Uses the lowercase order class with a string orderBy, not Order with its OrderBy and
        /// descending fields.
        /// </summary>
        public order order { get; set; }

        public long folderId { get; set; }
    }

    public class order
    {
        public string orderBy { get; set; }
    }
}
