/*
 * Deletes a local file for a sync item and then removes both its local and its cloud record.
 * base.Execute flags conflicts first, and only items still at New go on, moving through Start to
 * OK. Any failure sets Error, saves the task and logs the error. An IOException keeps its own
 * message, and other exceptions get a fixed message plus the sync path.
 */
using System;
using System.IO;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// delete local file command
    /// </summary>
    public class DeleteLocalFileCommand : BaseCommand
    {
        /// <summary>
        /// construct
        /// </summary>
        public DeleteLocalFileCommand(SyncItem syncData, SyncTask syncTask) : base(syncData, syncTask)
        {

        }
        /// <summary>
        /// delete local file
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
                    // Marking Start before any work means a second run of this command skips the
                    // item, because only New passes the check above.
                    SyncData.Stage = ExecStage.Start;

                    LocalFile localFile = SyncData.LocalFileInfo;
                    CloudFile cloudFile = SyncData.CloudFileInfo;

                    // A file that is already gone is not an error: the move is skipped and the
                    // records are still removed.
                    if (File.Exists(localFile.FullPath))
                    {
                        FileHelper.MoveToRecycleBin(new FileInfo(localFile.FullPath));
                    }

                    // The records are removed only after the file has been handled, so if the move
                    // throws, both records remain.
                    localFile.Delete();
                    cloudFile.Delete();
                    SyncData.Progress = 1;
                    SyncData.Stage = ExecStage.OK;
                }
            }
            catch (IOException ioe)
            {
                // IOException is caught before Exception, so file system errors show their own
                // message instead of the generic one.
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = ioe.Message;
                TaskInfo.Save();
                logger.Error(ioe, SyncData.Message);
            }
            catch (Exception ex)
            {
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = "删除本地文件失败！" + SyncData.SyncPath;
                TaskInfo.Save();
                logger.Error(ex, SyncData.Message);
            }            
        }
    }
}
