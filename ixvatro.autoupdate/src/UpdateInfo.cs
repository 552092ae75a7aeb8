using Newtonsoft.Json;

namespace ixvatro.commons
{
    /// <summary>
    /// The server's update manifest (AssemblyList.json at AppConfig.UpdateUri).
    /// </summary>
    public class UpdateInfo
    {
        public string Version { get; set; }
        public long Size { get; set; }
        /// <summary>
        /// MD5 of the package, in hex.
        /// </summary>
        public string Checksum { get; set; }
        /// <summary>
        /// Path of the package on the server.
        /// </summary>
        public string DownloadURL { get; set; }

        public static UpdateInfo Load(string json)
        {
            return JsonConvert.DeserializeObject<UpdateInfo>(json);
        }
    }
}
