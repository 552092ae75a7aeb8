/*
 * Holds a single unsupportType string; with no attribute, JSON binding uses the name
 * unsupportType.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    public class UnsupportTypeDTO
    {
        public string unsupportType { get; set; }
    }
}
