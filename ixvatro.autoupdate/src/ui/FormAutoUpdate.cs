/*
 * Runs the update in one window. Once the form is shown, it asks AutoUpdateHelper whether an
 * update is available. If so, it downloads the package on a BackgroundWorker while the label and
 * progress bar show how far the download has got. The worker's progress and completion handlers
 * run back on the UI thread, so they set controls directly. Each path ends by closing the form and
 * exiting the application: no update, a failed download or a finished one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using NLog;

namespace ixvatro.autoupdate.ui
{
    public partial class FormAutoUpdate : System.Windows.Forms.Form
    {
        private AutoUpdateHelper autoupdate;
        private string updateFile;
        static readonly Logger logger = LogManager.GetCurrentClassLogger();


        public FormAutoUpdate()
        {
            InitializeComponent();
            autoupdate = new AutoUpdateHelper();
        }


        public void ShowMessage(string message)
        {
            this.labelMessage.Text = message;
        }

        /// <summary>
        /// Clamps the value to 0–100, the progress bar's default range, because setting Value
        /// outside that range throws. For example, 150 becomes 100, -5 becomes 0 and 42 stays 42.
        /// </summary>
        public void ChangeProgress(int progress)
        {
            int p = 0;
            if (progress > 100)
            {
                p = 100;
            }
            else if (progress <= 0)
            {
                p = 0;
            }
            else
            {
                p = progress;
            }
            prgUpgradeProgress.Value = p;
        }
        public void ChangeGetBytes(string getBytes)
        {
            this.labelGetBytes.Text = getBytes;
        }


        public void Exit()
        {
            Close();
            // Application.Exit also ends the application's message loops, whichever form was
            // passed to Application.Run.
            Application.Exit();
        }

        private async void FormAutoUpdate_Shown(object sender, EventArgs e)
        {
            ShowMessage("正在检查系统版本 ... ");
            // Lets the label repaint before the await, because this handler runs on the UI thread.
            Application.DoEvents();

            if (await autoupdate.Check())
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
                worker.RunWorkerAsync();

                ShowMessage("正在下载更新包 ... ");
                Application.DoEvents();
            }
            else
            {
                // Check returned false, so the form exits without downloading anything.
                Exit();
            }
        }

        private void FormAutoUpdate_Load(object sender, EventArgs e)
        {
        }
        #region 异步

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ChangeProgress(e.ProgressPercentage);
            // HttpDownload passes the bytes so far and the size as the UserState text.
            ChangeGetBytes(e.UserState.ToString());
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // Gets the temporary target path on the worker thread, just before the download
            // starts.
            updateFile = autoupdate.LocalTempFile();
            // A failed download ends the work with an error, which RunWorkerCompleted reports.
            if (!autoupdate.DownLoadPackage(updateFile, worker))
            {
                throw new Exception("下载更新包失败！");
            }
            e.Result = "OK";
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                logger.Error(e.Error, "系统升级失败！");
                MessageBoxHelper.ShowError("系统升级失败！" + e.Error.Message);
                Exit();
                return;
            }
            // Forces a full bar, because the last percentage the download reported may fall short
            // of 100.
            ChangeProgress(100);
            ShowMessage("正在升级 ... ");
            Application.DoEvents();

            Exit();
        }


        #endregion
    }
}
