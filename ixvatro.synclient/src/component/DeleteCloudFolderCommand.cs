/*
 * Deletes a sync item's folder in the cloud, then settles the records tied to it. Every sub sync
 * item whose sync path starts with the folder's path is marked OK and saved, and the cloud and
 * local folder records are deleted. Only items in the New stage run, and any failure marks the
 * item Error, saves the task and logs it.
 */
using System;
using System.Linq;

namespace ixvatro.synclient.component
{
    public class DeleteCloudFolderCommand : BaseCommand
    {
        public DeleteCloudFolderCommand(SyncItem syncData, SyncTask syncTask) : base(syncData, syncTask)
        {
        }

        public override void Execute()
        {
            try
            {
                base.Execute();
                if (SyncData.Stage == ExecStage.New)
                {
                    SyncData.Stage = ExecStage.Start;
                    var localFolder = SyncData.LocalFolderInfo;
                    var cloudFolder = SyncData.CloudFolderInfo;
                    // The cloud deletion comes first, so if it throws, no sub-items or records
                    // have been changed.
                    svc.DeleteFolder(cloudFolder.folderId, cloudFolder.version, cloudFolder.type);
                    // StartsWith compares text prefixes: with SyncPath "/a", both "/a/b" and "/ab"
                    // match.
                    foreach (var item in TaskInfo.SubSyncItems.Where(x => x.SyncPath.StartsWith(SyncData.SyncPath)))
                    {
                        item.Progress = 1;
                        item.Stage = ExecStage.OK;
                        item.Save();
                    }

                    cloudFolder.Delete();
                    localFolder.Delete();
                    SyncData.Progress = 1;
                    SyncData.Stage = ExecStage.OK;
                }
            }
            catch (Exception ex)
            {
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = "删除云端目录失败！" + SyncData.SyncPath;
                TaskInfo.Save();
                logger.Error(ex, SyncData.Message);
            }
        }
    }
}
