using Newtonsoft.Json;
using System.Collections.Generic;
namespace ixvatro.client.domain.model.param
{
    /**
     * 
    //重命名/删除/复制/移动文件参数封装类
     */
    [JsonObject]
    public class RemoveFileParam
    {
        /// <summary>
        /// 选择类型：delete删除 cancel取消  copy复制 move移动
        ///【必填】
        /// </summary>
        [JsonProperty("type")]
        public string Type{get;set;}
        /// <summary>
        /// 需要处理的文件列表
        ///【必填】
        /// </summary>
        [JsonProperty("files")]
        public List<FileIdParam> Files{get;set;}

        /// <summary>
        /// 返回json字符串
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // A null Files list is written as "files": null and an empty one as []. Each entry
            // nests a FileIdParam with its fileId and version keys.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
