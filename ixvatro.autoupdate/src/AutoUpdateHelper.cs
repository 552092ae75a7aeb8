/*
 * Checks an update server for a newer application package, downloads it and stops the running main
 * application. The constructor builds a base URL from the configured server name and HTTPS flag.
 * Check fetches the manifest at that base plus the configured update path and stores it in
 * updateInfo. DownLoadPackage and LocalTempFile both read that stored manifest, so Check must run
 * first. CheckServerName is a separate static probe of a server's /version endpoint, and the
 * network methods log failures and return false instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using ixvatro.commons;
using NLog;
using Newtonsoft.Json.Linq;

namespace ixvatro.autoupdate
{
    public class AutoUpdateHelper
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 传入服务器变量
        /// </summary>
        private UpdateInfo updateInfo;
        /// <summary>
        /// Scheme plus server name, with no trailing slash; the manifest and package paths are
        /// appended to it directly, so they need their own leading slash.
        /// </summary>
        private string baseUrl;
        public AutoUpdateHelper()
        {
            string domain = Program.AppConfig.ServerName;
            if (Program.AppConfig.EnabledHttps)
            {
                this.baseUrl = "https://" + domain;
            }
            else
            {
                this.baseUrl = "http://" + domain;
            }
        }
        public string BaseUrl
        {
            get { return this.baseUrl; }
        }
        public UpdateInfo UpdateInfo
        {
            get { return updateInfo; }
        }
        /// <summary>
        /// Returns true only when the /version reply parses as JSON whose statusCode field reads
        /// exactly "OK"; an unreachable server, invalid JSON or a missing field all end in the
        /// catch and yield false.
        /// </summary>
        public static async Task<bool> CheckServerName(string serverName, bool enableHttps)
        {
            try
            {
                Uri versionUri = null;
                if (enableHttps)
                {
                    versionUri = new Uri("https://" + serverName + "/version");
                }
                else
                {
                    versionUri = new Uri("http://" + serverName + "/version");
                }
                using (var httpClient = new HttpClient())
                {
                   
                    var versionJson = await httpClient.GetStringAsync(versionUri);
                    var statusCode = JObject.Parse(versionJson)["statusCode"].ToString();
                    return statusCode == "OK";
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "检查服务器连接出错！");
                return false;
            }
        }
        public async Task<bool> Check()
        {
            bool result = false;
            try
            {
                string updateUri = $"{BaseUrl}{Program.AppConfig.UpdateUri}";
                logger.Debug("系统检测开始, 配置清单文件地址："+ updateUri);
                using (var httpClient = new HttpClient
                {
                    Timeout = TimeSpan.FromSeconds(2)
                })
                {
                    var manifestJson = await httpClient.GetStringAsync(updateUri);
                    if (!string.IsNullOrEmpty(manifestJson))
                    {
                        // updateInfo is stored before the version test, so it is replaced even
                        // when no update is reported.
                        updateInfo = UpdateInfo.Load(manifestJson);
                        Version applicationVersion = new Version(Application.ProductVersion);
                        // Example: a manifest version of 1.2.0 against a product version of 1.1.5
                        // reports an update, provided the manifest also gives a positive Size and
                        // a non-empty Checksum; an equal or older version does not.
                        if (new Version(this.UpdateInfo.Version) > applicationVersion && this.updateInfo.Size > 0
                            && !string.IsNullOrEmpty(this.updateInfo.Checksum))
                        {
                            result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "系统升级失败, 下载文件时出现以下异常！");
            }
            return result;
        }

        public bool DownLoadPackage(string updateFile, System.ComponentModel.BackgroundWorker worker) 
        {
            string url = $"{BaseUrl}{this.UpdateInfo.DownloadURL}";
            return HttpDownload.DownloadFile(updateFile, this.UpdateInfo.Size, new Uri(url), worker);
        }

        public string LocalTempFile()
        {
            // For a DownloadURL ending in .zip the result is Upgrade-<new guid>.zip in the current
            // directory; each call yields a new name, so a caller should keep one result and reuse
            // it.
            string extension = Path.GetExtension(this.UpdateInfo.DownloadURL);
            return Path.Combine(
                Environment.CurrentDirectory,
                "Upgrade-" + Guid.NewGuid().ToString() + extension
                );
        }

        public void KillMainProcess() 
        {
            // A process name has no extension.
            string processName = Path.GetFileNameWithoutExtension(Program.AppConfig.MainApp);
            try
            {
                var mainProcesses = Process.GetProcessesByName(processName);
                if (mainProcesses.Any())
                {
                    // Only the first process with that name is killed; any others keep running.
                    mainProcesses[0].Kill();
                }
            }
            catch (Exception ex) 
            {
                logger.Warn($"关闭应用程序进程: {processName} 失败, 请手动关闭当前应用程序." + Environment.NewLine + ex.Message);
            }
        }
    }
}
