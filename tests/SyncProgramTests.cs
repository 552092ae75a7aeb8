/*
 * Runs whole passes through Program.SyncAsync, mostly with two tasks whose local folders share one
 * cloud folder, so a change made in one folder reaches the other through the cloud. FirstPass
 * builds a small tree with an empty file, a 5 MiB file and an empty folder and syncs it up;
 * AssertSameTree then compares two folders file by file. The other tests cover changes in both
 * directions, cancelling midway, many saved items, backup-only tasks and a conflict where both
 * sides changed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ixvatro.client.domain.model.dto;
using ixvatro.client.winform.component;
using ixvatro.synclient;
using ixvatro.synclient.component;
using Xunit;

namespace ixvatro.Tests
{
    /// <summary>
    /// Passes of the start's own path: analysis, then each item's command, against one cloud folder.
    /// </summary>
    public class SyncProgramTests : SyncTestBase
    {
        /// <summary>
        /// The files FirstPass writes; folder f holds no file and is checked on its own.
        /// </summary>
        private static readonly string[] Tree = { "a/b/c.bin", "a/d.txt", "e.txt" };

        private static void AssertSameTree(SyncTask one, SyncTask two)
        {
            // Paths are made relative by cutting off the task's LocalPath, and any path containing
            // ".localdb" is left out, so the tasks' own database files stay out of the comparison.
            string[] Files(SyncTask task) => Directory.GetFiles(task.LocalPath, "*", SearchOption.AllDirectories)
                .Where(x => !x.Contains(".localdb")).Select(x => x.Substring(task.LocalPath.Length)).OrderBy(x => x).ToArray();
            Assert.Equal(Files(one), Files(two));
            Assert.All(Files(one), x => Assert.Equal(File.ReadAllBytes(one.LocalPath + x), File.ReadAllBytes(two.LocalPath + x)));
            // The empty folder f leaves no file to compare, so its presence in the second folder
            // is checked directly.
            Assert.True(Directory.Exists(Path.Combine(two.LocalPath, "f")));
        }

        private SyncTask FirstPass()
        {
            var one = NewTask();
            Write(one, "a/b/c.bin", Bytes(5 * 1024 * 1024));
            Write(one, "a/d.txt", Bytes(10));
            Write(one, "e.txt", Bytes(0));
            Directory.CreateDirectory(Path.Combine(one.LocalPath, "f"));
            Pass(one);
            return one;
        }

        [Fact]
        public void FirstPassPutsTheTreeInTheCloud()
        {
            var one = FirstPass();
            foreach (string file in Tree)
            {
                Assert.Equal(MD5Util.ComputeMD5(new FileInfo(Path.Combine(one.LocalPath, file))), CloudFile(file).md5);
            }
            Assert.True(CloudFolderExists("f"));
            var two = NewTask();
            // A fresh task over the filled cloud folder takes the whole tree down in one pass.
            Pass(two);
            AssertSameTree(one, two);
        }

        [Fact]
        public void ChangesGoBothWays()
        {
            var one = FirstPass();
            var two = NewTask();
            Pass(two);

            // Three changes at once: a new cloud file, a local edit in one and a local delete in
            // two.
            var bytes = Bytes(40, 4);
            svc.UploadSingle("", cloudFolderId, "cloud.txt", bytes.Length, DateTime.Now, MD5Util.ComputeMD5(bytes), bytes, FileType.PersonalFile);
            Write(one, "a/d.txt", Bytes(20, 5));
            File.Delete(Path.Combine(two.LocalPath, "e.txt"));
            Pass(one);
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(one.LocalPath, "cloud.txt")));
            Assert.Equal(MD5Util.ComputeMD5(Bytes(20, 5)), CloudFile("a/d.txt").md5);
            // The delete in two reaches the cloud only with two's pass, and one's disk only with
            // one's next pass, hence this order.
            Pass(two);
            Assert.Null(CloudFile("e.txt"));
            Pass(one);
            Assert.False(File.Exists(Path.Combine(one.LocalPath, "e.txt")));
            AssertSameTree(one, two);

            // Nothing changed: no item stands.
            Pass(one);
            Assert.Empty(one.SubSyncItems);
        }

        [Fact]
        public void CancelRunsNoFurtherItem()
        {
            var task = NewTask();
            Write(task, "gone.txt", Bytes(10));
            Pass(task);
            File.Delete(Path.Combine(task.LocalPath, "gone.txt"));
            Write(task, "n/new.txt", Bytes(20, 2));

            // Analysis lines start with a space; the first item's line is the folder n/.
            var cancel = new CancellationTokenSource();
            task.CancelToken = cancel.Token;
            // When the callback cancels, the folder n/ item has already run and made the cloud
            // folder, but neither the delete of gone.txt nor the upload of n/new.txt has.
            Program.SyncAsync(task, x => { if (!x.StartsWith(" ")) cancel.Cancel(); }).Wait();
            Assert.True(CloudFolderExists("n"));
            Assert.NotNull(CloudFile("gone.txt"));
            Assert.Null(CloudFile("n/new.txt"));

            // With the default token the next pass completes the items left over.
            task.CancelToken = default;
            Pass(task);
            Assert.Null(CloudFile("gone.txt"));
            Assert.NotNull(CloudFile("n/new.txt"));
        }

        [Fact]
        public void TheDatabaseOutlivesItsCheckpoint()
        {
            // More than the 1000 log pages after which LiteDB checkpoints.
            var task = NewTask();
            // Ids run from 1 to 2000 and each item is saved on its own; the count shows every row
            // survives.
            for (int i = 1; i <= 2000; i++) new SyncItem { Id = i, TaskId = task.Id, SyncPath = "f" + i }.Save();
            Assert.Equal(2000, MyCache.GetLocalDB(task).GetCollection<SyncItem>().Count());
        }

        [Fact]
        public void BackupTakesOnlyLocalChanges()
        {
            // A backup task uploads the local file but does not download cloud.txt, which exists
            // only in the cloud.
            var backup = NewTask(SyncType.Backup);
            Write(backup, "a/up.txt", Bytes(10));
            var bytes = Bytes(40, 4);
            svc.UploadSingle("", cloudFolderId, "cloud.txt", bytes.Length, DateTime.Now, MD5Util.ComputeMD5(bytes), bytes, FileType.PersonalFile);
            Pass(backup);
            Assert.Equal(MD5Util.ComputeMD5(Bytes(10)), CloudFile("a/up.txt").md5);
            Assert.False(File.Exists(Path.Combine(backup.LocalPath, "cloud.txt")));
        }

        [Fact]
        public void BothSidesChangedIsAConflict()
        {
            var one = FirstPass();
            var two = NewTask();
            Pass(two);
            // two uploads its edit first; one then edits the same file, so one's pass finds both
            // sides changed since its saved rows and leaves each side as it is.
            Write(two, "a/d.txt", Bytes(30, 6));
            Pass(two);
            Write(one, "a/d.txt", Bytes(25, 7));
            Pass(one);

            var conflict = one.SubSyncItems.Single(x => x.SyncPath == "a/d.txt");
            Assert.Equal(ExecStage.Conflict, conflict.Stage);
            Assert.Equal(Bytes(25, 7), File.ReadAllBytes(Path.Combine(one.LocalPath, "a/d.txt")));
            Assert.Equal(MD5Util.ComputeMD5(Bytes(30, 6)), CloudFile("a/d.txt").md5);
        }
    }
}
