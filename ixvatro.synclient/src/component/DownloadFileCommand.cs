/*
 * Downloads a cloud file to its local path for a sync item, checks it, and saves the local and
 * cloud records. Execute skips the transfer if an identical local file already exists. Otherwise
 * it moves the existing file aside and calls DownloadFile up to three times. DownloadFile writes
 * empty files directly, fetches files up to blockSize in one request, and fetches larger ones in
 * blockSize chunks into a ".cache" file that is checked and then renamed. Execute sets the
 * localFile and cloudFile fields, which DownloadFile then reads and updates.
 */
using System;
using System.IO;
using System.Threading;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.service;
using ixvatro.client.domain.status;
using ixvatro.client.winform.component;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// 下载文件
    /// </summary>
    public class DownloadFileCommand : BaseCommand
    {
        /// <summary>
        /// Set at the start of Execute. DownloadFile writes the server's size and hashes into these
        /// fields before Execute saves them.
        /// </summary>
        private LocalFile localFile;
        private CloudFile cloudFile;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DownloadFileCommand(SyncItem syncData,SyncTask syncTask):base(syncData, syncTask)
        {

        }

        /// <summary>
        /// For example, "C:\a\b.txt" becomes "C:\a\b.txt.cache" in the same folder.
        /// </summary>
        private string CacheFileName(string fileName)
        {
            return fileName + ".cache";
        }


        private void DownloadFile(string downloadFileName)
        {
            if (TaskInfo.CancelToken.IsCancellationRequested)
            {
                TaskInfo.CancelToken.ThrowIfCancellationRequested();
            }
            // Blocks while the task's pause event is reset. Cancellation raises
            // OperationCanceledException, which Execute catches.
            TaskInfo.PauseEvent.WaitOne();

            //云端文件大小为0，说明是空文件,不再服务器请求
            if (SyncData.CloudSize == 0)
            {
                // Creates or truncates the target to zero length without contacting the server.
                using (var writer = new StreamWriter(downloadFileName)) {                    
                }
                SyncData.Stage = ExecStage.OK;
            }
            else if(SyncData.CloudSize > 0)
            {
                // The boundary is inclusive: a file of exactly 4194304 bytes takes the
                // single-request path, and 4194305 bytes takes the block path.
                if (SyncData.CloudSize <= blockSize) //4M = 4194304
                {
                    // The server's current size and MD5 replace the values held in cloudFile, so
                    // the check below compares against them and Execute later saves them.
                    var dto = svc.DownloadCheck(SyncData.CloudFileId, SyncData.CloudFileType);
                    cloudFile.size = dto.Size;
                    cloudFile.md5 = dto.MD5;
                    svc.DownloadFile(dto.URL, downloadFileName);
                    //校验下载下来的文件
                    var fileInfo = new FileInfo(downloadFileName);
                    var fileSize = fileInfo.Length;
                    var md5 = MD5Util.ComputeMD5(fileInfo);
                    // Size and MD5 must both match. Otherwise the file is deleted and Stage is set
                    // to Error, which makes Execute try again.
                    if (fileSize == cloudFile.size && md5 == cloudFile.md5)
                    {
                        localFile.MD5 = md5;
                        SyncData.Stage = ExecStage.OK;
                    }
                    else
                    {
                        fileInfo.Delete();
                        SyncData.Stage = ExecStage.Error;
                        SyncData.Message = "临时文件MD5校验失败！";
                    }
                }
                else
                {
                    var cacheFile = new FileInfo(CacheFileName(downloadFileName));
                    var dto = svc.DownloadCheck(SyncData.CloudFileId, SyncData.CloudFileType);
                    cloudFile.size = dto.Size;
                    cloudFile.md5 = dto.MD5;
                    try
                    {
                        // Writing starts at stream position 0. After each block TransmittedBytes
                        // is set from the stream position, and it serves as the offset of the next
                        // request.
                        using (var fs = File.Open(cacheFile.FullName, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            do
                            {
                                if (TaskInfo.CancelToken.IsCancellationRequested) {
                                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                                }
                                TaskInfo.PauseEvent.WaitOne();

                                //要动态主意块级别时，需要增加容错机制，如果块级和文件大小不相同，就会有问题，暂时缺省为4M，不然没有意义
                                byte[] bytes = svc.DownloadBlock(dto.URL,SyncData.CloudSize, SyncData.TransmittedBytes, blockSize);
                                // A null block writes nothing and leaves TransmittedBytes
                                // unchanged, so the loop asks for the same offset again.
                                if (bytes != null)
                                {
                                    //写入字节信息
                                    fs.Write(bytes, 0, bytes.Length);
                                    SyncData.TransmittedBytes = fs.Position;
                                    SyncData.Progress = Convert.ToDouble(SyncData.TransmittedBytes) / Convert.ToDouble(SyncData.CloudSize);
                                }
                            } while (SyncData.TransmittedBytes < SyncData.CloudSize);
                            fs.Close();
                        }
                        // Refresh is needed because the FileInfo was created before writing and
                        // would still report the old length.
                        cacheFile.Refresh();
                        if (cloudFile.size == cacheFile.Length)
                        {
                            // Files above singleMaxSize are checked by QMD5 against
                            // cloudFile.qmd5. DownloadCheck does not update qmd5, so that value
                            // comes from the record as it was loaded.
                            if (cloudFile.size > singleMaxSize)
                            {
                                //大文件的md5 用一致性的kernal来完成
                                localFile.QMD5 = MD5Util.ComputeQMD5(cacheFile);
                                if (localFile.QMD5 == cloudFile.qmd5)
                                {
                                    // Stage is set to OK before the rename. If MoveTo throws, the
                                    // catch below sets Error again.
                                    SyncData.Stage = ExecStage.OK;
                                    // MoveTo throws if the target exists. Execute moves any
                                    // existing local file away before the first attempt.
                                    cacheFile.MoveTo(downloadFileName);
                                }
                                else
                                {
                                    cacheFile.Delete();
                                    SyncData.Stage = ExecStage.Error;
                                    SyncData.Message = "临时文件QMD5校验失败！";
                                }
                            }
                            else
                            {
                                // Files up to singleMaxSize are checked by a full MD5 against the
                                // value just returned by DownloadCheck.
                                localFile.MD5 = MD5Util.ComputeMD5(cacheFile);
                                if (localFile.MD5 == cloudFile.md5)
                                {
                                    SyncData.Stage = ExecStage.OK;
                                    cacheFile.MoveTo(downloadFileName);
                                }
                                else
                                {
                                    cacheFile.Delete();
                                    SyncData.Stage = ExecStage.Error;
                                    SyncData.Message = "临时文件MD5校验失败！";
                                }
                            }
                        }
                        else//两边大小不一致
                        {
                            cacheFile.Delete();
                            SyncData.Stage = ExecStage.Error;
                            SyncData.Message = "临时文件size校验失败！";
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure drops the cache file so a retry starts from offset 0, and
                        // the exception goes on to Execute's handlers.
                        SyncData.Stage = ExecStage.Error;
                        cacheFile.Delete();
                        throw ex;
                    }
                }

            }

        }

        /// <summary>
        /// 执行命令
        /// </summary>
        public override void Execute()
        {
            try
            {
                // base.Execute only logs and sets a message for conflicts, and the Stage check
                // below then keeps a conflicted item out.
                base.Execute();
                localFile = SyncData.LocalFileInfo;
                cloudFile = SyncData.CloudFileInfo;

                // Start is accepted as well as New, so an item interrupted mid-download runs
                // again. Items at Error, OK or Conflict are skipped.
                if (SyncData.Stage == ExecStage.New || SyncData.Stage == ExecStage.Start)
                {
                    SyncData.Stage = ExecStage.Start;
                    
                    logger.Debug(string.Format("文件下载，{0}, {1}", SyncData.SyncPath, SyncData.Stage));

                    var localInfo = new FileInfo(localFile.FullPath);
                    // The parent folder is created so that both the direct download and the cache
                    // rename have a place to write.
                    if (!localInfo.Directory.Exists)
                    {
                        localInfo.Directory.Create();
                    }

                    if (localInfo.Exists)
                    {
                        // Fast path: if the existing file has the same size and MD5 as cloudFile,
                        // the records are updated and the item is marked OK without any transfer.
                        if (localInfo.Length == cloudFile.size)
                        {
                            string md5 = MD5Util.ComputeMD5(localInfo);
                            if (md5 == cloudFile.md5)
                            {
                                SyncData.Size = cloudFile.size;
                                SyncData.TransmittedBytes = 0;
                                SyncData.Progress = 1;
                                SyncData.Stage = ExecStage.OK;
                                localFile.Size = localInfo.Length;
                                localFile.LastWriteTime = UnixTimestamp.ToTimestamp(localInfo.LastWriteTime);
                                localFile.MD5 = md5;
                                localFile.FullPath = localInfo.FullName;
                                localFile.Save();
                                cloudFile.Save();
                                logger.Debug("文件下载成功 " + localFile.FullPath + "，秒传！ ");
                                return;
                            }
                        }
                        //删除文件
                        FileHelper.MoveToRecycleBin(localInfo);
                        logger.Debug("删除本地文件 " + localInfo.FullName + " 到回收站！ ");
                        
                    }

                    // Up to three attempts, with a 3-second wait after each failure, and each
                    // failure resets the progress counters. If all attempts fail, Stage stays
                    // Error with the last message. An exception from DownloadFile ends the loop at
                    // once and goes to the handlers below.
                    for (int i = 0; i < 3; i++)
                    {
                        if (TaskInfo.CancelToken.IsCancellationRequested) {
                            TaskInfo.CancelToken.ThrowIfCancellationRequested();
                        }
                        TaskInfo.PauseEvent.WaitOne();
                        DownloadFile(localFile.FullPath);
                        if (SyncData.Stage == ExecStage.OK)
                        {
                            // Refresh reloads Length and LastWriteTime, which the FileInfo cached
                            // before the download.
                            localInfo.Refresh();
                            localFile.Size = localInfo.Length;
                            localFile.LastWriteTime = UnixTimestamp.ToTimestamp(localInfo.LastWriteTime);
                            localFile.Save();
                            cloudFile.Save();
                            SyncData.Size = cloudFile.size;
                            SyncData.TransmittedBytes = 0;
                            SyncData.Progress = 1;
                            logger.Debug("文件下载成功 " + localFile.FullPath + " ");
                            break;
                        }
                        else
                        {
                            SyncData.TransmittedBytes = 0;
                            SyncData.Progress = 0;
                            logger.Error("文件下载错误，文件：" + localFile.FullPath + ", 错误信息：" + SyncData.Message + " ");
                            Thread.Sleep(3000);
                        }
                    }
                    // The task is saved after the loop, whether the download succeeded or not.
                    TaskInfo.Save();
                }


            }
            catch (OperationCanceledException ope)
            {
                // A cancelled download is marked Error, but unlike the general handler, this one
                // does not save the task.
                string message = "任务被用户终止！ " + ope.Message;
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = message;
                logger.Error(ope, SyncData.Message);
            }
            catch (RestException re)
            {
                // A RestException's code is turned into a readable message by
                // ErrorMessage.GetMessage.
                string message = ErrorMessage.GetMessage(re.Code);
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = message;                
                logger.Error(re, SyncData.Message);
            }
            catch (Exception ex)
            {
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = "文件下载失败！" + ex.Message;
                TaskInfo.Save();
                logger.Error(ex, SyncData.Message);
            }
        }
    }
}
