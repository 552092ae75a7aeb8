/*
 * Shared setup for the sync tests. Each test instance logs on, creates one cloud folder named by a
 * new GUID under the root, and gives every task a fresh temp folder, which Dispose removes. The
 * helpers run the start's own steps (OpenTask, analysis, CommandFactory, SyncAsync) and read the
 * cloud back by listing everything under the test folder and matching full paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.service;
using ixvatro.synclient;
using ixvatro.synclient.component;

namespace ixvatro.Tests
{
    /// <summary>
    /// Sync tasks over fresh local folders and one fresh cloud folder of the stand-in server.
    /// </summary>
    public abstract class SyncTestBase : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own logon and cloud
        /// folder.
        /// </summary>
        protected readonly PelrafenService svc = TestServer.Logon();
        protected readonly long cloudFolderId;
        private readonly string cloudPath;
        private readonly List<string> folders = new List<string>();

        protected SyncTestBase()
        {
            // The folder's path is kept so that CloudFile and CloudFolderExists can build full
            // paths.
            var folder = svc.CreateFolder(MyConstants.RootFolderId, Guid.NewGuid().ToString("N"), FileType.PersonalFile);
            cloudFolderId = folder.fileId;
            cloudPath = folder.path;
        }

        public void Dispose()
        {
            // Only local folders are removed here; the cloud folder stays on the server.
            folders.ForEach(x => Directory.Delete(x, true));
        }

        /// <summary>
        /// A task as the start opens it, pointed at the test's cloud folder.
        /// </summary>
        protected SyncTask NewTask(SyncType syncType = SyncType.Sync)
        {
            string folder = Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid().ToString("N"));
            folders.Add(folder);
            Directory.CreateDirectory(folder);
            SyncTask task = Program.OpenTask(folder);
            task.CloudFolderId = cloudFolderId;
            task.CloudPath = cloudPath;
            task.SyncType = syncType;
            // Saved after the cloud folder and sync type are set, so the task's stored settings
            // include them.
            task.Save();
            return task;
        }

        /// <summary>
        /// The analysis as the start runs it; its items become the task's.
        /// </summary>
        protected static List<SyncItem> Analyze(SyncTask task)
        {
            var analyzer = new SyncAnalyzer { TaskInfo = task };
            // Waits synchronously with a no-op message callback; the items then replace the task's
            // so Run can find them by path.
            analyzer.AnalysisAsync(x => { }).Wait();
            task.SubSyncItems = analyzer.SubSyncItems;
            return analyzer.SubSyncItems;
        }

        protected static SyncItem Run(SyncTask task, string syncPath)
        {
            SyncItem item = task.SubSyncItems.Single(x => x.SyncPath == syncPath);
            // The same item object is returned, so callers read the Stage, CmdType and Message the
            // command leaves on it.
            CommandFactory.Build(item, task).Execute();
            return item;
        }

        protected static void Pass(SyncTask task)
        {
            Program.SyncAsync(task, x => { }).Wait();
        }

        protected static byte[] Bytes(int size, int seed = 1)
        {
            var bytes = new byte[size];
            // A seeded Random makes the bytes repeatable: the same size and seed give the same
            // content, which is how tests rebuild expected bytes.
            new Random(seed).NextBytes(bytes);
            return bytes;
        }

        protected static string Write(SyncTask task, string syncPath, byte[] bytes)
        {
            string file = Path.Combine(task.LocalPath, syncPath);
            // Parent folders are created first, so nested paths like "a/b/c.bin" can be written.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
            return file;
        }

        protected FileNewDTO CloudFile(string path)
        {
            // Lists at most 1000 entries under the test folder and matches cloudPath + "/" + path;
            // returns null when nothing matches.
            return svc.FetchAllSubEntity(cloudFolderId, false, 1000, 0, FileType.PersonalFile).SingleOrDefault(x => x.path == cloudPath + "/" + path);
        }

        protected bool CloudFolderExists(string path)
        {
            return svc.FetchAllSubEntity(cloudFolderId, true, 1000, 0, FileType.PersonalFile).Any(x => x.path == cloudPath + "/" + path);
        }
    }
}
