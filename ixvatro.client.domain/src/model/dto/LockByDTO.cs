/*
 * Holds a lock holder's user id and name, bound to JSON by Newtonsoft's default property-name
 * matching.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    [JsonObject]
    public class LockByDTO
    {

        public long lockByUserId { get; set; }

        public string lockByUser { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }
}
