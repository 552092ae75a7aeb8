/*
 * Creates the cloud folder for a sync item still in the New stage, then copies the folder's id,
 * parent, size and modification time onto the item and saves the records. If the item has no cloud
 * folder id, the folders are created from the item's sync path under the task's cloud folder, and
 * the returned entry whose path maps back to that sync path supplies the values. Any exception
 * inside the try marks the item Error with a message, saves the task and logs it.
 */
using System;
using ixvatro.client.domain.model.dto;

namespace ixvatro.synclient.component
{
    public class CreateCloudFolderCommand : BaseCommand
    {
        public CreateCloudFolderCommand(SyncItem syncData, SyncTask syncTask) : base(syncData, syncTask)
        {
        }

        public override void Execute()
        {
            // This runs outside the try, so an exception here leaves Execute without setting the
            // Error stage.
            base.Execute();
            try
            {
                if (SyncData.Stage == ExecStage.New)
                {
                    // Start is set first so a repeat call skips the item.
                    SyncData.Stage = ExecStage.Start;
                    var localFolder = SyncData.LocalFolderInfo;
                    var cloudFolder = SyncData.CloudFolderInfo;
                    // A folder id of 0 means the item has no cloud folder yet.
                    if (cloudFolder.folderId == 0)
                    {
                        //根据地址创建目录
                        var folders = CreateCloudFolderByPath(TaskInfo.CloudFolderId, SyncData.SyncPath,
                            TaskInfo.CloudFileType);
                        // The loop does not stop at a match, so if several entries map to the sync
                        // path, the last one's values are kept.
                        foreach (var x in folders)
                            if (PathHelper.GetCloudFolderSyncPath(TaskInfo.CloudPath, x.path) == SyncData.SyncPath)
                            {
                                cloudFolder.folderId = x.fileId;
                                cloudFolder.parentId = x.parentId;
                                cloudFolder.size = x.size;
                                cloudFolder.lastModified = x.lastModified;
                                cloudFolder.path = x.path;
                                cloudFolder.version = x.version;
                            }
                    }

                    // If no entry matched, the id is still 0 and the throw sends control to the
                    // catch.
                    if (cloudFolder.folderId == 0)
                        throw new AppException("云端目录没有创建！");
                    SyncData.CloudFileId = cloudFolder.folderId;
                    SyncData.CloudParendId = cloudFolder.parentId;
                    SyncData.CloudSize = cloudFolder.size;
                    // The cloud value is a Unix timestamp, converted here to a DateTime.
                    SyncData.CloudLastModified = UnixTimestamp.ToDateTime(cloudFolder.lastModified);
                    localFolder.Save();
                    // The cloud record is stored only for Sync tasks.
                    if (TaskInfo.SyncType == SyncType.Sync) cloudFolder.Save();
                    SyncData.Stage = ExecStage.OK;
                    SyncData.Progress = 1;
                }
            }
            catch (Exception ex)
            {
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = "创建云端目录失败！" + SyncData.SyncPath;
                // The task is saved after the item's Stage and Message are set.
                TaskInfo.Save();
                logger.Error(ex, SyncData.Message);
            }
        }
    }
}
