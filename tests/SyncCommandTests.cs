/*
 * Exercises single sync items end to end. Each test sets up local files and cloud entries through
 * the shared base and runs the analyzer to get the task's items. It then builds and executes one
 * item's command at a time through Run, and checks the item's stage and command type, the cloud
 * listing, the local disk and the task's database rows. Uploads of every size bucket, content the
 * server already holds and a pre-filled upload session come first, then downloads into a second
 * task over the same cloud folder. The order in which items are run matters, because each command
 * changes the cloud state that later assertions read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ixvatro.client.domain.model.dto;
using ixvatro.client.winform.component;
using ixvatro.synclient.component;
using Xunit;

namespace ixvatro.Tests
{
    /// <summary>
    /// Each command as CommandFactory builds it from the analyzer's items.
    /// </summary>
    public class SyncCommandTests : SyncTestBase
    {
        /// <summary>
        /// Sizes below are multiples of this, so 10 * MB is 10,485,760 bytes.
        /// </summary>
        private const int MB = 1024 * 1024;

        /// <summary>
        /// Empty, at most 8 KiB, at most 4 MiB, at most 64 MiB (sections) and larger (quick check).
        /// </summary>
        private static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>
        {
            ["empty.txt"] = 0, ["tiny.txt"] = 5000, ["small.bin"] = MB, ["section.bin"] = 10 * MB, ["large.bin"] = 70 * MB
        };

        /// <summary>
        /// True only when both the LocalFile and the CloudFile collections of the task's database
        /// hold a row for the path, which shows the command recorded both sides.
        /// </summary>
        private static bool HasRows(SyncTask task, string syncPath)
        {
            var db = MyCache.GetLocalDB(task);
            return db.GetCollection<LocalFile>().Exists(x => x.SyncPath == syncPath) && db.GetCollection<CloudFile>().Exists(x => x.SyncPath == syncPath);
        }

        [Fact]
        public void FilesGoUpAndComeDown()
        {
            var up = NewTask();
            // Each file's size doubles as its Random seed, so the expected content can be rebuilt
            // later with the same pair, e.g. tiny.txt is Bytes(5000, 5000).
            foreach (var file in Sizes) Write(up, file.Key, Bytes(file.Value, file.Value));
            Analyze(up);
            foreach (var file in Sizes)
            {
                // Items are run one at a time rather than through a full pass, so each upload is
                // checked right after its own command.
                var item = Run(up, file.Key);
                Assert.Equal(ExecStage.OK, item.Stage);
                Assert.Equal(MD5Util.ComputeMD5(Bytes(file.Value, file.Value)), CloudFile(file.Key).md5);
                Assert.Equal(file.Value, CloudFile(file.Key).size);
                Assert.True(HasRows(up, file.Key));
            }
            // Of the size buckets, only large.bin, the one past 64 MiB, is asserted to keep an
            // UploadId after its run.
            Assert.False(string.IsNullOrEmpty(up.SubSyncItems.Single(x => x.SyncPath == "large.bin").UploadId));

            // Known content opens no upload session.
            Write(up, "copy.bin", Bytes(10 * MB, 10 * MB));
            // Both copies repeat the size and seed of section.bin and large.bin, so their content
            // is already in the cloud.
            Write(up, "copy-large.bin", Bytes(70 * MB, 70 * MB));
            Analyze(up);
            foreach (string copy in new[] { "copy.bin", "copy-large.bin" })
            {
                var item = Run(up, copy);
                Assert.Equal(ExecStage.OK, item.Stage);
                // An empty UploadId shows the command finished without opening an upload session.
                Assert.True(string.IsNullOrEmpty(item.UploadId));
            }

            // A session that holds the whole file already, whose size is no multiple of a block.
            var resumed = Bytes(65 * MB, 65);
            string resumedFile = Write(up, "resumed.bin", resumed);
            // The session is opened by hand with the file's quick MD5, and UploadSection then
            // sends all 65 MiB as one section at offset 0, so the session holds every byte before
            // the command runs.
            string uploadId = svc.QuickCheck("", cloudFolderId, FileType.PersonalFile, "resumed.bin", resumed.Length, MD5Util.ComputeQMD5(resumedFile)).UploadId;
            svc.UploadSection(uploadId, 0, resumed.Length, MD5Util.ComputeMD5(resumed), resumed.Length, resumed);
            // The session id is set on the freshly analyzed item before it runs, so the command
            // continues that session.
            Analyze(up).Single(x => x.SyncPath == "resumed.bin").UploadId = uploadId;
            Assert.Equal(ExecStage.OK, Run(up, "resumed.bin").Stage);
            Assert.Equal(MD5Util.ComputeMD5(resumed), CloudFile("resumed.bin").md5);

            // A second local folder over the same cloud folder, so every file uploaded above
            // becomes a download for it.
            var down = NewTask();
            // tiny.txt already matches the cloud content but carries an old write time; the
            // assertion further down shows the download leaves that time unchanged.
            string kept = Write(down, "tiny.txt", Bytes(5000, 5000));
            File.SetLastWriteTime(kept, new DateTime(2020, 1, 1));
            // small.bin has seed 99 instead of MB here, so its content differs and the command has
            // to replace it.
            string differing = Write(down, "small.bin", Bytes(MB, 99));
            Analyze(down);
            foreach (var file in Sizes)
            {
                var item = Run(down, file.Key);
                Assert.Equal(ExecStage.OK, item.Stage);
                Assert.Equal(Bytes(file.Value, file.Value), File.ReadAllBytes(Path.Combine(down.LocalPath, file.Key)));
                Assert.True(HasRows(down, file.Key));
            }
            Assert.Equal(new DateTime(2020, 1, 1), File.GetLastWriteTime(kept));
            // After the replace, the saved local row carries the MD5 of the cloud content, and no
            // ".cache" file is left beside the file.
            Assert.Equal(MD5Util.ComputeMD5(Bytes(MB, MB)), MyCache.GetLocalDB(down).GetCollection<LocalFile>().FindOne(x => x.SyncPath == "small.bin").MD5);
            Assert.False(File.Exists(differing + ".cache"));
        }

        [Fact]
        public void FolderAndDeleteCommands()
        {
            var task = NewTask();
            Directory.CreateDirectory(Path.Combine(task.LocalPath, "a/b/c"));
            Analyze(task);
            // Only the deepest folder item is run first; the assertion shows it creates the whole
            // chain a/b/c in the cloud, and running a/ afterwards still ends OK.
            Assert.Equal(ExecStage.OK, Run(task, "a/b/c/").Stage);
            Assert.True(CloudFolderExists("a/b/c"));
            Assert.Equal(ExecStage.OK, Run(task, "a/").Stage);

            foreach (string file in new[] { "d/f1.txt", "d/f2.txt", "e/x.txt", "g.txt", "h.txt" }) Write(task, file, Bytes(10));
            // The pass leaves rows for all five files, so the deletions below are read as changes
            // against saved state.
            Pass(task);
            // One change per command type: g.txt removed locally, h.txt removed in the cloud, d
            // removed locally, e removed in the cloud, n created in the cloud.
            File.Delete(Path.Combine(task.LocalPath, "g.txt"));
            svc.DeleteFile(CloudFile("h.txt").fileId, 1, FileType.PersonalFile);
            Directory.Delete(Path.Combine(task.LocalPath, "d"), true);
            svc.DeleteFolder(svc.GetSubFolder(cloudFolderId, FileType.PersonalFile).files.Single(x => x.name == "e").fileId, 1, FileType.PersonalFile);
            svc.CreateFolder(cloudFolderId, "n", FileType.PersonalFile);
            var items = Analyze(task);

            Assert.Equal(CommandType.DeleteCloudFile, Run(task, "g.txt").CmdType);
            Assert.Null(CloudFile("g.txt"));
            Assert.Equal(CommandType.DeleteLocalFile, Run(task, "h.txt").CmdType);
            Assert.False(File.Exists(Path.Combine(task.LocalPath, "h.txt")));
            Assert.Equal(CommandType.DeleteCloudFolder, Run(task, "d/").CmdType);
            Assert.False(CloudFolderExists("d"));
            // Running the d/ folder item also leaves the items under d/ at OK, although they were
            // never run on their own.
            Assert.All(items.Where(x => x.SyncPath.StartsWith("d/")), x => Assert.Equal(ExecStage.OK, x.Stage));
            Assert.Equal(CommandType.DeleteLocalFolder, Run(task, "e/").CmdType);
            Assert.False(Directory.Exists(Path.Combine(task.LocalPath, "e")));
            Assert.Equal(CommandType.CreateLocalFolder, Run(task, "n/").CmdType);
            Assert.True(Directory.Exists(Path.Combine(task.LocalPath, "n")));
            // Leaving out SubFileChanged items and those under d/, every item ends in OK.
            Assert.All(items.Where(x => x.CmdType != CommandType.SubFileChanged && !x.SyncPath.StartsWith("d/")), x => Assert.Equal(ExecStage.OK, x.Stage));
        }

        [Fact]
        public void ConflictNoChangeAndServerError()
        {
            var task = NewTask();
            Write(task, "c.txt", Bytes(100));
            Write(task, "a/gone.txt", Bytes(200));
            Pass(task);
            // After the pass, c.txt changes locally (150 bytes, seed 2) and the cloud gets another
            // upload of c.txt (120 bytes, seed 3), so both sides differ from the saved rows.
            Write(task, "c.txt", Bytes(150, 2));
            var cloudBytes = Bytes(120, 3);
            svc.UploadSingle("", cloudFolderId, "c.txt", cloudBytes.Length, DateTime.Now, MD5Util.ComputeMD5(cloudBytes), cloudBytes, FileType.PersonalFile);
            // gone.txt is replaced in the cloud within its own parent folder; the new fileId is
            // kept so the file can be deleted after analysis.
            long gone = svc.UploadSingle("", CloudFile("a/gone.txt").parentId, "gone.txt", 120, DateTime.Now, MD5Util.ComputeMD5(cloudBytes), cloudBytes, FileType.PersonalFile).fileId;
            Analyze(task);

            var conflict = Run(task, "c.txt");
            Assert.Equal(CommandType.UploadFile, conflict.CmdType);
            // The upload command ends in Conflict with a message and touches neither side: the
            // disk keeps the 150-byte content and the cloud keeps the 120-byte MD5.
            Assert.Equal(ExecStage.Conflict, conflict.Stage);
            Assert.False(string.IsNullOrEmpty(conflict.Message));
            Assert.Equal(Bytes(150, 2), File.ReadAllBytes(Path.Combine(task.LocalPath, "c.txt")));
            Assert.Equal(MD5Util.ComputeMD5(cloudBytes), CloudFile("c.txt").md5);

            // A changed file inside a/ gives the folder a SubFileChanged item, and running it ends
            // OK.
            Assert.Equal(CommandType.SubFileChanged, Run(task, "a/").CmdType);
            Assert.Equal(ExecStage.OK, task.SubSyncItems.Single(x => x.SyncPath == "a/").Stage);

            // Deleting the cloud file after analysis makes its command end in Error with the
            // errorFileNotFound message instead of throwing.
            svc.DeleteFile(gone, 2, FileType.PersonalFile);
            var failed = Run(task, "a/gone.txt");
            Assert.Equal(ExecStage.Error, failed.Stage);
            Assert.Equal(ErrorMessage.GetMessage("errorFileNotFound"), failed.Message);
        }

        /// <summary>
        /// Sets TaskInfo and a no-op ShowMessage so the two scans can be called on their own,
        /// without a full analysis.
        /// </summary>
        private class Scanner : SyncAnalyzer
        {
            public Scanner(SyncTask task)
            {
                TaskInfo = task;
                ShowMessage = x => { };
            }
        }

        [Fact]
        public void ScansFindEachChangeAgainstSavedRows()
        {
            var task = NewTask();
            foreach (string file in new[] { "same.txt", "lmod.txt", "ldel.txt", "cmod.txt", "cdel.txt", "keep/k.txt", "lgone/k.txt", "cgone/k.txt" }) Write(task, file, Bytes(10));
            // The pass saves rows for every file; the changes below are then measured against
            // those rows.
            Pass(task);
            Write(task, "lnew.txt", Bytes(10));
            Write(task, "lmod.txt", Bytes(20));
            File.Delete(Path.Combine(task.LocalPath, "ldel.txt"));
            Directory.CreateDirectory(Path.Combine(task.LocalPath, "lnewdir"));
            Directory.Delete(Path.Combine(task.LocalPath, "lgone"), true);
            var bytes = Bytes(30);
            foreach (string name in new[] { "cnew.txt", "cmod.txt" })
            {
                svc.UploadSingle("", cloudFolderId, name, bytes.Length, DateTime.Now, MD5Util.ComputeMD5(bytes), bytes, FileType.PersonalFile);
            }
            svc.DeleteFile(CloudFile("cdel.txt").fileId, 1, FileType.PersonalFile);
            svc.CreateFolder(cloudFolderId, "cnewdir", FileType.PersonalFile);
            svc.DeleteFolder(svc.GetSubFolder(cloudFolderId, FileType.PersonalFile).files.Single(x => x.name == "cgone").fileId, 1, FileType.PersonalFile);

            // The result is a pair: Item1 keyed by folder paths ending in "/" and Item2 keyed by
            // file paths, each entry's State comparing the disk with the saved rows.
            var local = new Scanner(task).ScanLocalFile();
            Assert.Equal(new[] { ModifyState.Added, ModifyState.Modified, ModifyState.Deleted, ModifyState.Unchanged },
                new[] { "lnew.txt", "lmod.txt", "ldel.txt", "same.txt" }.Select(x => local.Item2[x].State).ToArray());
            Assert.Equal(new[] { ModifyState.Added, ModifyState.Deleted, ModifyState.Unchanged },
                new[] { "lnewdir/", "lgone/", "keep/" }.Select(x => local.Item1[x].State).ToArray());
            // The cloud scan is checked the same way, against the cloud-side changes made above.
            var cloud = new Scanner(task).ScanCloudFile();
            Assert.Equal(new[] { ModifyState.Added, ModifyState.Modified, ModifyState.Deleted, ModifyState.Unchanged },
                new[] { "cnew.txt", "cmod.txt", "cdel.txt", "same.txt" }.Select(x => cloud.Item2[x].State).ToArray());
            Assert.Equal(new[] { ModifyState.Added, ModifyState.Deleted, ModifyState.Unchanged },
                new[] { "cnewdir/", "cgone/", "keep/" }.Select(x => cloud.Item1[x].State).ToArray());
        }
    }
}
