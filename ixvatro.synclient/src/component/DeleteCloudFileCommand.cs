using System;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// delete cloud file command
    /// </summary>
    public class DeleteCloudFileCommand : BaseCommand
    {
        /// <summary>
        /// construct
        /// </summary>
        public DeleteCloudFileCommand(SyncItem syncData, SyncTask syncTask) : base(syncData, syncTask)
        {

        }
        /// <summary>
        /// execute
        /// </summary>
        public override void Execute()
        {
            try
            {
                //首先调用base方法进行冲突判断
                base.Execute();
                //如果不是冲突状态
                if (SyncData.Stage == ExecStage.New)
                {
                    // Only items still at New run, so conflicts and items already started or
                    // finished are skipped.
                    SyncData.Stage = ExecStage.Start;
                    LocalFile localFile = SyncData.LocalFileInfo;
                    CloudFile cloudFile = SyncData.CloudFileInfo;
                    // The server delete comes first. If it throws or is refused, the local and cloud
                    // records are kept for a later pass.
                    if (!svc.DeleteFile(cloudFile.fileId,cloudFile.version,cloudFile.type).Contains(MyConstants.OK))
                    {
                        throw new AppException("删除云端文件失败！");
                    }
                    cloudFile.Delete();
                    localFile.Delete();
                    SyncData.Progress = 1;
                    SyncData.Stage = ExecStage.OK;
                }
                
            }
            catch (Exception ex)
            {
                // Progress is set to 1 even on failure, and the task is saved so the error state
                // persists.
                SyncData.Stage = ExecStage.Error;
                SyncData.Progress = 1;
                SyncData.Message = "删除云端文件失败！" + SyncData.SyncPath;
                TaskInfo.Save();
                logger.Error(ex, SyncData.Message);                
            }            
        }
    }
}
