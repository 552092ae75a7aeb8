/*
 * Asks for the server address on first start and checks that it answers through
 * AutoUpdateHelper.CheckServerName. Only then does it store the address and the HTTPS choice in
 * Program.AppConfig, save them, and run the launcher modally before closing.
 */
using System;
using System.Windows.Forms;
using NLog;

namespace ixvatro.autoupdate.ui
{
    /// <summary>
    /// First start: asks for the server, checks that it answers, saves it and runs the launcher.
    /// </summary>
    public partial class FormSetupIP : System.Windows.Forms.Form
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public FormSetupIP()
        {
            InitializeComponent();
        }

        private async void buttonOK_Click(object sender, EventArgs e)
        {
            string serverName = textServerName.Text.Trim();
            if (string.IsNullOrEmpty(serverName))
            {
                MessageBoxHelper.ShowWarning("请输入服务器地址！");
                return;
            }
            // The button stays disabled while the check runs, so a second click cannot start
            // another check; it is enabled again whether or not the server answered.
            buttonOK.Enabled = false;
            bool reachable = await AutoUpdateHelper.CheckServerName(serverName, checkHttps.Checked);
            buttonOK.Enabled = true;
            if (!reachable)
            {
                MessageBoxHelper.ShowError("无法连接服务器：" + serverName);
                return;
            }
            // Settings are changed and saved only after a successful check, so a failed attempt
            // leaves AppConfig.json as it was.
            Program.AppConfig.ServerName = serverName;
            Program.AppConfig.EnabledHttps = checkHttps.Checked;
            Program.AppConfig.Save();
            logger.Info("服务器设置已保存：" + serverName);

            Hide();
            // ShowDialog blocks until the launcher closes, and only then does this form close.
            using (var launcher = new FormLauncher())
            {
                launcher.ShowDialog();
            }
            Close();
        }
    }
}
