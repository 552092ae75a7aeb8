/*
 * Reads the JSON config from the working directory to set the server's base URL and log on, then
 * syncs one local folder, given as the first argument or else a folder under the user profile, in
 * a single pass. OpenTask creates the folder's task or reuses the stored one, and SyncAsync runs
 * the analyzer and then executes each item's command, printing one line per item. Ctrl+C sets a
 * shared token that stops the pass between items. The exit code is 0 on success and 1 on any
 * exception, which is logged and printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Costura;
using ixvatro.client.domain;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.service;
using ixvatro.synclient.component;
using Newtonsoft.Json.Linq;
using NLog;

namespace ixvatro.synclient
{
    /// <summary>
    /// syncclient.exe [folder]: syncs the folder (by default ~/示例云智能同步盘) with the personal
    /// cloud folder, one pass a run.
    /// </summary>
    public static class Program
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public static int Main(string[] args)
        {
            // Attached first, ahead of the try, so the assemblies Costura embeds can resolve when
            // the code below first uses them.
            AssemblyLoader.Attach();
            try
            {
                var config = JObject.Parse(File.ReadAllText(Path.Combine(Environment.CurrentDirectory, MyConstants.ConfigFile)));
                DomainCache.BaseUrl = "http://" + (string)config[MyConstants.KeyServerName];
                new PelrafenService().Logon((string)config[MyConstants.KeyAccount], (string)config[MyConstants.KeyPassword]);

                string localPath = args.Length > 0 ? args[0]
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), MyConstants.PelrafenSyncRoot);
                // Creates the folder when it is missing and does nothing when it already exists.
                Directory.CreateDirectory(localPath);
                SyncTask task = OpenTask(localPath);
                var cancel = new CancellationTokenSource();
                Console.CancelKeyPress += (sender, e) =>
                {
                    // Keeps the process alive after Ctrl+C, so the pass stops at the next item
                    // boundary and still saves the task.
                    e.Cancel = true;
                    cancel.Cancel();
                };
                task.CancelToken = cancel.Token;
                // Wait wraps any failure of the pass in an AggregateException, which the catch
                // below unwraps.
                SyncAsync(task, Console.WriteLine).Wait();
                return 0;
            }
            catch (Exception ex)
            {
                // Only the first inner exception is reported; errors raised before the pass, such
                // as bad config or a failed logon, arrive unwrapped.
                var error = ex is AggregateException ? ex.InnerException : ex;
                logger.Error(error, MyConstants.SystemErrorMsg);
                Console.WriteLine(MyConstants.SystemErrorMsg + " " + error.Message);
                return 1;
            }
        }

        /// <summary>
        /// The task of the folder against the personal cloud folder; one already stored in the
        /// folder's database is taken again, so that a pass compares against the one before.
        /// </summary>
        public static SyncTask OpenTask(string localPath)
        {
            localPath = Path.GetFullPath(localPath);
            // A throwaway task with Id 0 opens the database by path alone; the real Id is
            // registered with MyCache only by Save below.
            var db = MyCache.GetLocalDB(new SyncTask { LocalPath = localPath });
            SyncTask task = db.GetCollection<SyncTask>().FindAll().FirstOrDefault()
                ?? new SyncTask
                {
                    Id = IdGenerator.Next(),
                    CloudFolderId = MyConstants.RootFolderId,
                    CloudPath = MyConstants.PersonalFolder,
                    CloudFileType = FileType.PersonalFile,
                    SyncType = SyncType.Sync
                };
            // Reset even on a stored task, and saved at once, so later GetLocalDB(TaskId) calls
            // find this task's database.
            task.LocalPath = localPath;
            task.Save();
            return task;
        }

        /// <summary>
        /// One pass: the analysis, then each item's command, folders by depth first, then files,
        /// until the task is cancelled.
        /// </summary>
        public static async Task SyncAsync(SyncTask task, Action<string> showMessage)
        {
            var analyzer = new SyncAnalyzer { TaskInfo = task };
            await analyzer.AnalysisAsync(showMessage);
            await analyzer.SaveSubSyncItems();
            task.SubSyncItems = analyzer.SubSyncItems;
            // Folders are ordered by depth, so "a\" (depth 1) runs before "a\b\" (depth 2); files
            // follow only after every folder.
            var items = task.SubSyncItems.Where(x => x.EntityType == EntityType.Folder).OrderBy(x => x.PathDepth)
                .Concat(task.SubSyncItems.Where(x => x.EntityType == EntityType.File)).ToList();
            // The token is checked before each item, so the command already running finishes, and
            // the task is saved either way.
            foreach (SyncItem item in items.TakeWhile(x => !task.CancelToken.IsCancellationRequested))
            {
                CommandFactory.Build(item, task).Execute();
                showMessage($"{item.CmdType} {item.SyncPath} {item.Stage} {item.Message}");
            }
            task.Save();
        }
    }
}
