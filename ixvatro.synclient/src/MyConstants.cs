/*
 * Holds the sync client's shared constants: UI colors, message texts, folder names, settings key
 * names, file names and size limits. The class is static and has no methods. Const members are
 * copied into each caller at compile time, so changing one needs dependent code rebuilt. The
 * static readonly colors and ConfigFile are set once, when the class is first used.
 */
using System.Drawing;

namespace ixvatro.synclient
{
    public static class MyConstants
    {
        #region System config

        /// <summary>
        /// 默认最大路径长度
        /// </summary>
        public const int MAX_PATH = 260;
        /// <summary>
        /// 占位符 - 所有
        /// </summary>
        public const string PlaceholderAll = "all";

        /// <summary>
        /// 成功
        /// </summary>
        public const string OK = "OK";

        /// <summary>
        /// 失败
        /// </summary>
        public const string FAIL = "fail";

        /// <summary>
        /// DES加密key
        /// </summary>
        public const string Key = "CHANGE_ME_DESKEY";

        /// <summary>
        /// These are static readonly rather than const because a Color is a struct built at
        /// runtime. ColorTranslator.FromHtml parses each "#RRGGBB" string, for example "#0091FF"
        /// gives red 0, green 145, blue 255.
        /// </summary>
        public readonly static Color PelrafenBlue = ColorTranslator.FromHtml("#0091FF");
        public readonly static Color PelrafenBlueFocus = ColorTranslator.FromHtml("#0050FF");
        public readonly static Color PelrafenBlueHighlight = ColorTranslator.FromHtml("#CCE9FF");
        public readonly static Color PelrafenWarning = ColorTranslator.FromHtml("#FFFFC0");

        public const string MessageBoxTitle = "提示信息";
        public const string SystemErrorMsg = "系统异常！";
        /// <summary>
        /// A composite format string with three slots, filled in order with service name, error
        /// code and error message. Passing fewer than three arguments to string.Format throws
        /// FormatException.
        /// </summary>
        public const string ServiceErrorMsg = "服务调用返回异常！ 服务名称：{0}， 服务返回错误码： {1}， 错误消息： {2}";

        public const string ProductName = "SynClient";

        

        /// <summary>
        /// This is a relative name, so where it resolves depends on the path it is combined with or
        /// on the process's current directory.
        /// </summary>
        public const string DBPATH = ".localdb";
        #endregion






        #region
        /// <summary>
        /// PersonalFolder and EnterpriseFolder start with a slash, while this root name and
        /// GroupFolder do not, so code joining them must handle separators itself.
        /// </summary>
        public const string PelrafenSyncRoot = "示例云智能同步盘";
        public const string PersonalFolder = "/个人文件";
        public const string EnterpriseFolder = "/企业文件";
        public const string GroupFolder = "群组文件";
        

        public readonly static string ConfigFile = "AppConfig.json";

        /// <summary>
        /// These are key names, not values. Changing a string makes lookups read or write a
        /// different stored entry, and entries saved under the old name are no longer found.
        /// </summary>
        public const string KeyServerName = "ServerName";
        public const string KeyCompanyName = "CompanyName";
        public const string KeyAccount = "UserName";
        public const string KeyPassword = "Password";
        public const string KeySavePassword = "SavePassword";
        public const string KeyLoginTime = "LoginTime";

        public const string KeyAutoLogin = "AutoLogin";
        public const string KeyNotification = "Notification";
        public const string KeyAutoUpgrade = "AutoUpgrade";
        public const string KeyMinSize = "MinSize";
        public const string KeySyncTime = "SyncTime";

        public const string KeyQuick = "Quick";

        public const string KeyFileFiltrationCondition = "FileFiltrationCondition";
        public const string KeyUpLocaDB = "UpLocaDB";

        public const string KeySyncFolderShow = "SyncFolderShow";

        public const string KeyUploadBuffer = "UploadBuffer";
        public const string KeyUploadThread = "UploadThread";

        /// <summary>
        /// 最后一次检测更新token时间
        /// </summary>
        public const string KeyUpdateToken = "UpdateToken";

        /// <summary>
        /// 临时文件后缀 .cache
        /// </summary>
        public const string TempFilePostfix = ".cache";
        /// <summary>
        /// 安装信息 registry Software\ixvatro\synclient
        /// </summary>
        public const string Clientinstall = "Software\\ixvatro\\synclient";
        /// <summary>
        /// 传输速度限制 key
        /// </summary>
        public const string SpeedLimit = "SpeedLimit";
        /// <summary>
        /// 传输线程数限制 key
        /// </summary>
        public const string UploadThreads = "UploadThreads";

        /// <summary>
        /// 文件传输大小限制 1T
        /// </summary>
        public const long UploadFileSizeLimit = 1L * 1024L * 1024L * 1024L * 1024L;
        /// <summary>
        /// 64M
        /// </summary>
        public const int FileUploadSingleMaxSize = 64 * 1024 * 1024;
        /// <summary>
        /// 个人文件夹id
        /// </summary>
        public const long RootFolderId = -100;

        /// <summary>
        /// 8 * 1024 is computed as int, giving 8192, then widened to long.
        /// </summary>
        public const long DontCheckFileSize = 8 * 1024;
        public const string FdfsClientConfig = "client.conf";
        public const string LockFile = "pelrafen.lock";//避免多开
        public const string FdfsFileExt = "bin";

        /// <summary>
        /// Display labels for the start and pause states, shown as text.
        /// </summary>
        public const string Start = "开始";
        public const string Pause = "暂停";
        public const string PelrafenEntFileRootName = "企业文件";
        #endregion
    }
}
