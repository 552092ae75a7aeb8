/*
 * Deletes a synced local folder by moving it to the recycle bin, then removes its local and cloud
 * records and marks it and the items under its path done. Only an item in stage New is processed;
 * any failure sets stage Error, saves the task and logs, and an IOException keeps its own message.
 */
using System;
using System.IO;
using System.Linq;

namespace ixvatro.synclient.component
{
    public class DeleteLocalFolderCommand : BaseCommand
    {
        public DeleteLocalFolderCommand(SyncItem syncData, SyncTask syncTask) : base(syncData, syncTask)
        {
        }

        public override void Execute()
        {
            try
            {
                // Here base.Execute runs inside the try, so a failure in it also marks the item
                // Error.
                base.Execute();
                if (SyncData.Stage == ExecStage.New)
                {
                    // Start is set before any work, so a repeated call on this item does nothing.
                    SyncData.Stage = ExecStage.Start;
                    var localFolder = SyncData.LocalFolderInfo;
                    var cloudFolder = SyncData.CloudFolderInfo;
                    // Uses the stored path, not SyncData.FullName.
                    var folder = new DirectoryInfo(localFolder.FullPath);
                    // The folder goes to the recycle bin; a missing folder is not an error and the
                    // records are still cleared.
                    if (folder.Exists) FileHelper.MoveToRecycleBin(folder);
                    // Items under this path are marked done with it.
                    foreach (var item in TaskInfo.SubSyncItems.Where(x => x.SyncPath.StartsWith(SyncData.SyncPath)))
                    {
                        item.Progress = 1;
                        item.Stage = ExecStage.OK;
                        item.Save();
                    }

                    // Reached only after the move succeeded; a throw above leaves both records in
                    // place.
                    localFolder.Delete();
                    cloudFolder.Delete();
                    SyncData.Progress = 1;
                    SyncData.Stage = ExecStage.OK;
                }
            }
            catch (IOException ex)
            {
                SyncData.Stage = ExecStage.Error;
                // An IOException's own text becomes the message; other failures get the generic
                // text with the sync path.
                SyncData.Message = ex.Message;
                TaskInfo.Save();
                logger.Error(ex, SyncData.Message);
            }
            catch (Exception ex)
            {
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = "删除本地目录失败！" + SyncData.SyncPath;
                TaskInfo.Save();
                logger.Error(ex, SyncData.Message);
            }
        }
    }
}
