/*
 * Holds a single publicKey string; with no attribute, JSON binding uses the name publicKey.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    public class PublicKeyDTO
    {
        public string publicKey { get; set; }
    }
}
