/*
 * StorageServer wraps a list of StorageNode host and port pairs, each bound by property name and
 * written back to indented JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ixvatro.client.domain.model.dto
{
    [JsonObject]
    public class StorageNode
    {
        public string host { get; set; }

        /// <summary>
        /// A missing port stays 0.
        /// </summary>
        public int port { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }

    [JsonObject]
    public class StorageServer
    {
        /// <summary>
        /// Null when the storageServer key is absent.
        /// </summary>
        public List<StorageNode> storageServer { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }
}
