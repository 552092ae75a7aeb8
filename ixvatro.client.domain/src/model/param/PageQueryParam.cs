/*
 * Base paging fields: how many results to skip and the most to return, both ints.
 */
using Newtonsoft.Json;
namespace ixvatro.client.domain.model.param
{
    [JsonObject]
    public class PageQueryParam
    {
        [JsonProperty("skipResults")]
        public int SkipResults{get;set;}

        [JsonProperty("maxResults")]
        public int MaxResults{get;set;}
    }
}
