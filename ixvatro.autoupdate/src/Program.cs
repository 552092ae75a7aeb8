/*
 * Loads the settings file and allows only one running instance by holding a named system mutex. It
 * then opens either the server-setup form or the launcher form, depending on whether a server name
 * is configured.
 */
using NLog;
using System;
using System.Threading;
using System.Windows.Forms;
using ixvatro.autoupdate.ui;

namespace ixvatro.autoupdate
{
    static class Program
    {
        /// <summary>
        /// Win32互斥体
        /// </summary>
        static Mutex mutex;

        static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Public and static so code outside Main can read the settings loaded at start-up.
        /// </summary>
        public static ConfigEntity AppConfig;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Runs before the try block, so the catch below does not handle an exception from
            // reading the config file.
            AppConfig = ConfigEntity.Load();

            //检查程序是否已在运行
            try
            {
                mutex = new Mutex(true, "PelrafenSyncClient");

                // The constructor requests initial ownership. WaitOne(0) then returns at once:
                // true when this process owns the mutex, false when another running instance holds
                // it.
                if (mutex.WaitOne(0, false))
                {
                    Startup();
                }
                else
                {
                    MessageBoxHelper.ShowWarning(" 晨星智能同步盘已经在运行！", "警告信息", MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                    Application.Exit();
                }
            }
            catch (Exception err)
            {
                string message = "系统发生错误，程序将退出！";
                logger.Error(err, message);
                // Flushes NLog so the error is written before the blocking message box.
                LogManager.Shutdown();
                MessageBoxHelper.ShowError(message, "错误消息", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Application.Exit();
            }

        }

        private static void Startup()
        {
            // A null or empty ServerName sends start-up to the setup form.
            if (string.IsNullOrEmpty(AppConfig.ServerName))
            {
                Application.Run(new FormSetupIP());
            }
            else
            {
                Application.Run(new FormLauncher());
            }
        }
    }
}
