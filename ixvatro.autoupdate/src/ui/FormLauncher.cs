using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using NLog;

namespace ixvatro.autoupdate.ui
{
    /// <summary>
    /// Checks for a newer version: if there is one the update window downloads it, otherwise the
    /// main program is started from the working folder.
    /// </summary>
    public partial class FormLauncher : System.Windows.Forms.Form
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public FormLauncher()
        {
            InitializeComponent();
        }

        private async void FormLauncher_Shown(object sender, EventArgs e)
        {
            var helper = new AutoUpdateHelper();
            if (await helper.Check())
            {
                helper.KillMainProcess();
                Hide();
                // The update window ends the application when it is done.
                new FormAutoUpdate().Show();
                return;
            }
            else
            {
                string mainApp = Path.Combine(Environment.CurrentDirectory, Program.AppConfig.MainApp);
                try
                {
                    Process.Start(mainApp);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "启动应用程序失败：" + mainApp);
                    MessageBoxHelper.ShowError("启动应用程序失败：" + mainApp);
                }
            }
            Close();
        }
    }
}
