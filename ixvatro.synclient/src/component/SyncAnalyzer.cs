using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// Compares the local and the cloud scan, each against the rows saved by the last pass, and
    /// makes one SyncItem per sync path with the command it needs.
    /// </summary>
    public class SyncAnalyzer : BaseTask
    {
        /// <summary>
        /// The command of a file by its local state (row) and cloud state (column), both in the
        /// order None (not in that scan), Unchanged, Added, Deleted, Modified.
        /// U upload, D download, L delete the local file, C delete the cloud file, X conflict,
        /// N no change, - no change and the rows dropped.
        /// </summary>
        private static readonly string[] FileRules =
        {
            "NDD-D", // local None
            "UNDLD", // local Unchanged
            "UUDUX", // local Added
            "-CD-D", // local Deleted
            "UUXUX", // local Modified
        };

        public override async Task AnalysisAsync(Action<string> showMSG)
        {
            ShowMessage = showMSG;
            var local = await ScanLocalFileAsync();
            var cloud = await ScanCloudFileAsync();
            foreach (string syncPath in local.Item2.Keys.Union(cloud.Item2.Keys))
            {
                local.Item2.TryGetValue(syncPath, out LocalFile localFile);
                cloud.Item2.TryGetValue(syncPath, out CloudFile cloudFile);
                AddFile(syncPath, localFile, cloudFile);
            }
            foreach (string syncPath in local.Item1.Keys.Union(cloud.Item1.Keys))
            {
                local.Item1.TryGetValue(syncPath, out LocalFolder localFolder);
                cloud.Item1.TryGetValue(syncPath, out CloudFolder cloudFolder);
                AddFolder(syncPath, localFolder, cloudFolder);
            }
            await Summary();
        }

        private SyncItem NewItem(string syncPath, EntityType entityType, CommandType cmdType)
        {
            var item = new SyncItem
            {
                Id = IdGenerator.Next(),
                TaskId = TaskInfo.Id,
                SyncPath = syncPath,
                Name = Path.GetFileName(syncPath.TrimEnd(Path.DirectorySeparatorChar)),
                FullName = Path.Combine(TaskInfo.LocalPath, syncPath),
                EntityType = entityType,
                PathDepth = syncPath.TrimEnd(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar).Length,
                CmdType = cmdType,
                Stage = ExecStage.New,
                CloudFileType = TaskInfo.CloudFileType
            };
            SubSyncItems.Add(item);
            return item;
        }

        private void AddFile(string syncPath, LocalFile local, CloudFile cloud)
        {
            var localState = local?.State ?? ModifyState.None;
            var cloudState = cloud?.State ?? ModifyState.None;
            char rule = FileRules[(int)localState][(int)cloudState];
            if (TaskInfo.SyncType == SyncType.Backup)
            {
                rule = localState == ModifyState.Added || localState == ModifyState.Modified ? 'U' : 'N';
            }
            if (rule == '-')
            {
                local?.Delete();
                cloud?.Delete();
            }
            var item = NewItem(syncPath, EntityType.File,
                rule == 'U' || rule == 'X' ? CommandType.UploadFile
                : rule == 'D' ? CommandType.DownlaodFile
                : rule == 'L' ? CommandType.DeleteLocalFile
                : rule == 'C' ? CommandType.DeleteCloudFile
                : CommandType.NoChange);
            if (rule == 'X')
            {
                item.Stage = ExecStage.Conflict;
            }
            item.Size = local?.Size ?? 0;
            item.CloudSize = cloud?.size ?? 0;
            item.CloudFileId = cloud?.fileId ?? 0;
            item.LocalFileInfo = local ?? new LocalFile(cloud, TaskInfo);
            item.CloudFileInfo = cloud ?? new CloudFile(local, TaskInfo);
        }

        private void AddFolder(string syncPath, LocalFolder local, CloudFolder cloud)
        {
            var localState = local?.State ?? ModifyState.None;
            var cloudState = cloud?.State ?? ModifyState.None;
            bool localGone = localState == ModifyState.None || localState == ModifyState.Deleted;
            bool cloudGone = cloudState == ModifyState.None || cloudState == ModifyState.Deleted;
            CommandType cmdType = CommandType.NoChange;
            if (TaskInfo.SyncType == SyncType.Backup)
            {
                cmdType = localState == ModifyState.Added ? CommandType.CreateCloudFolder : CommandType.NoChange;
            }
            else if (localState == ModifyState.Deleted && cloudState == ModifyState.Unchanged)
            {
                cmdType = CommandType.DeleteCloudFolder;
            }
            else if (localState == ModifyState.Unchanged && cloudState == ModifyState.Deleted)
            {
                cmdType = CommandType.DeleteLocalFolder;
            }
            else if (cloudGone && localState == ModifyState.Added)
            {
                cmdType = CommandType.CreateCloudFolder;
            }
            else if (localGone && !cloudGone)
            {
                cmdType = CommandType.CreateLocalFolder;
            }
            else if (!localGone && !cloudGone && !(localState == ModifyState.Unchanged && cloudState == ModifyState.Unchanged))
            {
                // On both sides: the command finds the cloud folder's id and only saves the rows.
                cmdType = CommandType.CreateCloudFolder;
            }
            var item = NewItem(syncPath, EntityType.Folder, cmdType);
            item.CloudFileId = cloud?.folderId ?? 0;
            item.LocalFolderInfo = local ?? new LocalFolder(cloud, TaskInfo);
            item.CloudFolderInfo = cloud ?? new CloudFolder(local, TaskInfo);
        }
    }
}
