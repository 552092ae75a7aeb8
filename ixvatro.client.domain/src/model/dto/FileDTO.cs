/*
 * Newtonsoft.Json models for a file listing: FolderListDto wraps a list of FolderDTO entries, and
 * each FolderDTO embeds a PermissionDTO of boolean flags. Each JsonProperty name equals its
 * property name, so the JSON keys are camelCase exactly as written. Every ToJson serializes the
 * object graph with indentation.
 */
using Newtonsoft.Json;
using System;

namespace ixvatro.client.domain.model.dto
{
    /// <summary>
    /// Eight boolean flags; any key missing from the JSON leaves its flag false.
    /// </summary>
    [JsonObject]
    public class PermissionDTO
    {

        [JsonProperty("read")]
        public bool read { get; set; }

        [JsonProperty("write")]
        public bool write { get; set; }

        [JsonProperty("delete")]
        public bool delete { get; set; }

        [JsonProperty("upload")]
        public bool upload { get; set; }

        [JsonProperty("download")]
        public bool download { get; set; }


        [JsonProperty("share")]
        public bool share { get; set; }


        [JsonProperty("local")]
        public bool local { get; set; }

        [JsonProperty("createFolder")]
        public bool createFolder { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }

    /// <summary>
    /// One file or folder entry; folder and sysFolder are flags, and the deleted marker is an int
    /// rather than a bool.
    /// </summary>
    [JsonObject]
    public class FolderDTO
    {

        [JsonProperty("type")]
        public string type { get; set; }

        [JsonProperty("areaId")]
        public long areaId { get; set; }

        [JsonProperty("areaName")]
        public string areaName { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        [JsonProperty("fileId")]
        public long fileId { get; set; }

        [JsonProperty("userId")]
        public long userId { get; set; }

        /// <summary>
        /// 文件父目录ID
        /// </summary>
        [JsonProperty("parentId")]
        public long parentId { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        [JsonProperty("name")]
        public string name { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty("size")]
        public long size { get; set; }

        /// <summary>
        /// A long, unlike createTime and updateTime, so it is read as a plain number rather than a
        /// date.
        /// </summary>
        [JsonProperty("lastModified")]
        public long lastModified { get; set; }

        [JsonProperty("md5")]
        public string md5 { get; set; }

        [JsonProperty("path")]
        public string path { get; set; }

        [JsonProperty("fullPath")]
        public string fullPath { get; set; }

        /// <summary>
        /// 文件版本
        /// </summary>
        [JsonProperty("version")]
        public long version { get; set; }

        [JsonProperty("folder")]
        public bool folder { get; set; }

        [JsonProperty("sysFolder")]
        public bool sysFolder { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [JsonProperty("genre")]
        public string genre { get; set; }


        /// <summary>
        /// Newtonsoft parses DateTime from date strings; a missing key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("createTime")]
        public DateTime createTime { get; set; }

        [JsonProperty("updateUserName")]
        public string updateUserName { get; set; }

        [JsonProperty("updateTime")]
        public DateTime updateTime { get; set; }

        /// <summary>
        /// Nested object, which is null when the JSON omits permissionDTO or sets it to null.
        /// </summary>
        [JsonProperty("permissionDTO")]
        public PermissionDTO permissionDTO { get; set; }

        /// <summary>
        /// 是否在回收站
        /// </summary>
        [JsonProperty("deleted")]
        public int deleted { get; set; }

        /// <summary>
        /// 隐藏标识
        /// </summary>
        [JsonProperty("hidden")]
        public bool hidden { get; set; }

        /// <summary>
        /// Also serializes the nested permissionDTO, since Newtonsoft walks the whole graph.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }

    [JsonObject]
    public class FolderListDto
    {
        /// <summary>
        /// Null rather than empty when the JSON has no files key; each element maps to FolderDTO.
        /// </summary>
        [JsonProperty("files")]
        public System.Collections.Generic.List<FolderDTO> files { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }
}
