// Stand-in for the product's cloud server: the one user it knows and where its static files lie.
using System;
using System.IO;
using Newtonsoft.Json;

namespace SyncServer
{
    public class ServerSettings
    {
        public string Account { get; set; }
        public string Password { get; set; }
        public string DynamicPassword { get; set; }
        public string UserName { get; set; }
        public string Enterprise { get; set; }
        public int TokenLifetimeSeconds { get; set; }
        /// <summary>
        /// Folder of the files served on any other GET (the updater's manifest and package);
        /// relative to the settings file.
        /// </summary>
        public string StaticFolder { get; set; }

        public static ServerSettings Load(string file)
        {
            var settings = JsonConvert.DeserializeObject<ServerSettings>(File.ReadAllText(file));
            settings.StaticFolder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), settings.StaticFolder);
            return settings;
        }
    }
}
