/*
 * Holds a single ocid string; with no attribute, JSON binding uses the name ocid.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    public class OCIDDTO
    {
        public string ocid { get; set; }
    }
}
