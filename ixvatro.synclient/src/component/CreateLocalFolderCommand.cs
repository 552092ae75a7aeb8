using System;
using System.IO;

namespace ixvatro.synclient.component
{
    public class CreateLocalFolderCommand : BaseCommand
    {
        public CreateLocalFolderCommand(SyncItem syncData, SyncTask syncTask) : base(syncData, syncTask)
        {
        }

        public override void Execute()
        {
            try
            {
                base.Execute();
                // Only items in New run; Start is set first so a repeat call skips the item.
                if (SyncData.Stage == ExecStage.New)
                {
                    SyncData.Stage = ExecStage.Start;
                    var localFolder = SyncData.LocalFolderInfo;
                    var cloudFolder = SyncData.CloudFolderInfo;
                    var folder = new DirectoryInfo(SyncData.FullName);
                    // A folder that already exists is kept, and its records are saved as well.
                    if (!folder.Exists)
                    {
                        folder.Create();
                    }
                    SyncData.Size = 0;
                    localFolder.FullPath = folder.FullName;
                    localFolder.Size = SyncData.Size;
                    // Read after Create so the stored time is the folder's as it is now, as a Unix
                    // timestamp.
                    localFolder.LastWriteTime = UnixTimestamp.ToTimestamp(folder.LastWriteTime);
                    localFolder.Save();
                    cloudFolder.Save();
                    SyncData.Stage = ExecStage.OK;
                    SyncData.Progress = 1;
                }
            }
            catch (Exception ex)
            {
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = "创建本地目录失败！" + SyncData.SyncPath;
                TaskInfo.Save();
                logger.Error(ex, SyncData.Message);
            }
        }
    }
}
