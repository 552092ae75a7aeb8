/*
 * Holds the application's settings as one object that round-trips through an indented JSON file
 * named by ConfigFile in the current working directory. Load reads and deserializes that file.
 * Save writes the current instance back. GenerateTempl writes a fresh instance filled with sample
 * values, so the file must exist or be generated before Load can succeed. ToJson yields the same
 * text Save writes, without touching disk.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace ixvatro.autoupdate
{
    public class ConfigEntity
    {
        public const string ConfigFile = "AppConfig.json";

        public string ServerName { get; set; }
        public string CompanyName {get;set;}
        public string ProductName {get;set;}
        public string UserName {get;set;}
        public bool SavePassword {get;set;}
        public string Password {get;set;}        
        public DateTime LoginTime {get;set;}
        public bool Notification {get;set;}
        public bool AutoLogin {get;set;}
        public int SpeedLimit {get;set;}
        public bool EnabledHttps {get;set;}
        public int UploadBuffer { get; set; }
        public int UploadThread { get; set; }
        public int UpdateTokenPeriod { get; set; }

        public string MainApp { get; set; }
        public string UpdateApp { get;set;}
        public string UpdateUri { get;set;}


        /// <summary>
        /// 把结果转成json
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
        /// <summary>
        /// 保存配置信息
        /// </summary>
        public void Save()
        {
            // The path comes from Environment.CurrentDirectory, not the executable's folder, so
            // Save, GenerateTempl and Load use the same file only while the process keeps the same
            // working directory.
            string configFile = Path.Combine(Environment.CurrentDirectory, ConfigFile);
            File.WriteAllText(configFile, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        /// <summary>
        /// 生成配置模板
        /// </summary>
        public static void GenerateTempl()
        {
            ConfigEntity conf = new ConfigEntity();

            conf.ServerName = "app.sync.example";
            conf.CompanyName = "蓝海数据集团";
            conf.ProductName = "晨星智能同步盘";
            conf.UserName = "demouser";
            conf.SavePassword = false;
            conf.Password = "";
            // Stamped with the time the template is generated, not with a real login.
            conf.LoginTime = DateTime.Now;
            conf.Notification = false;
            conf.AutoLogin = false;
            conf.SpeedLimit = 20000;
            conf.EnabledHttps = false;
            // 4194304 is 4 × 1024 × 1024.
            conf.UploadBuffer = 4194304;
            conf.UploadThread = 4;
            conf.UpdateTokenPeriod = 3600;

            conf.MainApp = "syncclient.exe";
            conf.UpdateUri = @"/updates/syncclient/AssemblyList.json";
            conf.UpdateApp = "synclient.exe";

            string configFile = Path.Combine(Environment.CurrentDirectory, ConfigFile);
            // Replaces any existing config file at this path with the template values.
            File.WriteAllText(configFile, JsonConvert.SerializeObject(conf, Formatting.Indented));
        }

        /// <summary>
        /// 从json 加载结果
        /// </summary>
        public static ConfigEntity Load()
        {
            string file = Path.Combine(Environment.CurrentDirectory, ConfigFile);
            // File.ReadAllText throws if the file is missing, so there is no fallback to defaults;
            // properties absent from the JSON keep their default values.
            return JsonConvert.DeserializeObject<ConfigEntity>(File.ReadAllText(file));
        }
    }
}
