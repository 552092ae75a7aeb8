/*
 * Wraps a list of FileNewDTO entries under the property name file and serializes the wrapper as
 * indented JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ixvatro.client.domain.model.dto
{
    public class UploadFile
    {
        public List<FileNewDTO> file { get; set; }
        
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
