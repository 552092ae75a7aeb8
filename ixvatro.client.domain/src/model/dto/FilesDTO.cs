/*
 * Holds one listing result, with files and folders in separate FileNewDTO lists plus a result
 * count, and renders itself as indented JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ixvatro.client.domain.model.dto
{
    public class FilesDTO
    {
        /// <summary>
        /// 文件列表
        /// </summary>
        public List<FileNewDTO> files { get; set; }

        /// <summary>
        /// 文件夹列表
        /// </summary>
        public List<FileNewDTO> folders { get; set; }

        public int resultCount { get; set; }


        public string ToJson()
        {
            // Newtonsoft includes null properties by default, so an unset list is written as null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
