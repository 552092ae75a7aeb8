/*
 * Gathers what a pre-upload existence check needs: target folder and type, the file's name, size,
 * time and digests, the CheckModel rule to compare by, and conflict flags, serialized flat under
 * the keys shown.
 */
using Newtonsoft.Json;
using System;
namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 上传文件到服务器之前的文件存在性校验
    /// </summary>
    [JsonObject]
    public class UploadCheckParam
    {
        /// <summary>
        /// Null on a fresh object, so the JSON carries uploadId as null unless a value is set.
        /// </summary>
        [JsonProperty("uploadId")]
        public string UploadId { get; set; }
        /// <summary>
        /// 文件类型：企业网盘(CLOUD_DISK)、分享文件(SHARING)、PC客户端上传文件(RELEASE)、文件收集(COLLECTION),域文件(LDAP_DISK)
        /// 【必填】
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 文件所在文件夹ID
        /// 【必填】
        /// </summary>
        [JsonProperty("folderId")]
        public long FolderId { get; set; }

        /// <summary>
        /// 文件名称
        /// 【必填】
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 校验方式
        /// FILE_AND_SIZE  终端文件的大小和文件夹(云盘)中文件的大小相同,即判定终端文件和云盘中的文件相同，不发起上传
        /// NAME_AND_SIZE （只校验文件名称和大小） 终端文件的文件名和文件大小和云盘某文件夹中的文件名,文件大小相等,即判定终端文件和云盘中的文件相同
        /// LAST_MODIFIED_AND_SIZE（只校验文件修改日期和大小）终端文件的修改时间和文件大小和云盘某文件夹中的文件的修改时间和文件大小相等,即判定终端文件和云盘中的文件相同
        /// LAST_MODIFIED_AND_SIZE（终端和指定文件夹下的某文件大小，修改日期相等且文件名相同）即判定终端文件和云盘中的文件相同
        /// This_FOLDER_NO_SAME(指定文件夹中不存在相同文件名的文件)
        /// ALWAYS_UPLOAD(总是直接发起上传，不校验同名文件)
        /// 【必填】
        /// </summary>
        [JsonProperty("checkModel")]
        public string CheckModel { get; set; }

        /// <summary>
        /// Both digests are plain strings; the class neither computes them nor checks their format.
        /// </summary>
        [JsonProperty("qmd5")]
        public string QMD5 { get; set; }

        [JsonProperty("md5")]
        public string MD5 { get; set; }

        /// <summary>
        /// Size is long, so a value like 5368709120 fits even though it exceeds int.MaxValue
        /// (2147483647), which PageQueryParam's int fields could not hold.
        /// </summary>
        [JsonProperty("size")]
        public long Size { get; set; }

        /// <summary>
        /// DateTime here, not a long timestamp, so its JSON form follows Newtonsoft's date
        /// formatting.
        /// </summary>
        [JsonProperty("lastModified")]
        public DateTime LastModified { get; set; }

        /// <summary>
        /// LinkId, Version, FileId and ShareId stay 0 when not set and are still written.
        /// </summary>
        [JsonProperty("linkId")]
        public long LinkId { get; set; }

        [JsonProperty("version")]
        public long Version { get; set; }

        [JsonProperty("fileId")]
        public long FileId { get; set; }

        [JsonProperty("shareId")]
        public long ShareId { get; set; }

        /// <summary>
        /// IgnoreSame and AutoRename are independent bools; nothing here stops both being set.
        /// </summary>
        [JsonProperty("ignoreSame")]
        public bool IgnoreSame { get; set; }


        /// <summary>
        /// 文件名重复自动重命名
        /// 【必填】
        /// </summary>
        [JsonProperty("autoRename")]
        public bool AutoRename { get; set; }

        [JsonProperty("areaId")]
        public int AreaId { get; set; }
        /// <summary>
        /// 上传类型，web表示通过pc客户端上传  其他值暂时为空
        /// </summary>
        [JsonProperty("uploadType")]
        public string UploadType{get;set;}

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
