/*
 * Holds a single version string; with no attribute, JSON binding uses the name version.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    public class VersionDTO
    {
        public string version { get; set; }
    }
}
