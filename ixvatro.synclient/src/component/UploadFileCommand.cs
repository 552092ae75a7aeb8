/*
 * Uploads one local file to a cloud folder for a sync item, picking a path by file size. Execute
 * fills in the cloud parent id, then calls UploadFile up to three times until the item's Stage is
 * OK, saving the local record and, in Sync mode, the cloud record. Files up to one block are sent
 * whole in one request; larger ones first ask the server whether it already has the content, then
 * send blocks from TransmittedBytes and finish with UploadComplete. Every successful path ends in
 * UpdateCloudFileInfo, and long steps check the task's cancel token and pause event.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using ixvatro.client.domain.service;
using ixvatro.client.winform.component;
using System.Threading;

namespace ixvatro.synclient.component
{
    /// <summary>
   /// 上传文件的操作
    /// </summary>
    public class UploadFileCommand : BaseCommand
    {
        /// <summary>
        /// Created in Execute from the local record's path; UploadFile and both section uploaders
        /// read the file through it.
        /// </summary>
        private FileInfo fileInfo;
        /// <summary>
        /// Taken from SyncData in Execute and updated in place; it is saved only after a successful
        /// upload.
        /// </summary>
        private LocalFile localFile;
        /// <summary>
        /// Taken from SyncData in Execute and filled by UpdateCloudFileInfo; Execute saves it only
        /// in Sync mode.
        /// </summary>
        private CloudFile cloudFile;

        /// <summary>
        /// Adds no state of its own; the three fields stay null until Execute sets them, so
        /// UploadFile must run only from Execute.
        /// </summary>
        public UploadFileCommand(SyncItem syncData, SyncTask syncTask) : base(syncData, syncTask)
        {

        }

        /// <summary>
        /// 上传文件
        /// </summary>
        private void UploadFile()
        {
            // Cancellation throws OperationCanceledException, which Execute records as Error.
            // WaitOne blocks here while the task is paused, so no new request starts during a
            // pause.
            if (TaskInfo.CancelToken.IsCancellationRequested)
            {
                TaskInfo.CancelToken.ThrowIfCancellationRequested();
            }
            TaskInfo.PauseEvent.WaitOne();
            // A missing file returns with Stage Error, so the retry loop in Execute waits and
            // tries again, up to its three attempts.
            if (fileInfo.Exists == false)
            {
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = "本地文件被删除！";
                return;  
            }

            // Refresh re-reads size and time from disk. If the size differs from the stored
            // record, both hashes are cleared so the paths below recompute them instead of sending
            // old values.
            fileInfo.Refresh();
            if (localFile.Size != fileInfo.Length)
            {
                localFile.Size = fileInfo.Length;
                localFile.LastWriteTime = UnixTimestamp.ToTimestamp(fileInfo.LastWriteTime);
                localFile.MD5 = string.Empty;
                localFile.QMD5 = string.Empty;
            }
            // SyncData.Size is the total used for progress ratios and for every section call.
            SyncData.Size = localFile.Size;
            // Size ranges are chosen in order: 0 is created without content; up to tinyMaxSize is
            // sent in one call; up to blockSize is checked and then sent in one call; up to
            // singleMaxSize goes in sections after an MD5 check; anything larger starts with a
            // quick partial hash.
            if (localFile.Size == 0)
            {
                //空文件， 直接调接口创建
                var emptyFile = svc.AddEmptyFile(SyncData.CloudParendId, SyncData.Name, SyncData.CloudFileType, UnixTimestamp.ToDateTime(localFile.LastWriteTime), true, false);
                // The empty file is created from name, parent and time alone; the server's reply
                // goes through UpdateCloudFileInfo like every other path.
                UpdateCloudFileInfo(emptyFile);
                return;
            }
            

            // Tiny files skip the server check; the bytes read here serve both for the MD5 and as
            // the request body.
            if (localFile.Size > 0 && localFile.Size <= tinyMaxSize)
            {
                var bytes = File.ReadAllBytes(fileInfo.FullName);
                 //小文件， 先获取MD5.
                if (string.IsNullOrEmpty(localFile.MD5))
                {
                    localFile.MD5 = MD5Util.ComputeMD5(bytes);
                }
                //直接调用上传接口
                var fileDTO = svc.UploadSingle(string.Empty, SyncData.CloudParendId, localFile.FileName, localFile.Size, UnixTimestamp.ToDateTime(localFile.LastWriteTime), localFile.MD5, bytes, SyncData.CloudFileType, true, false);
                UpdateCloudFileInfo(fileDTO);
                return;
            }
            // Same as the tiny path, except that a server check runs first and can end the upload
            // without sending the bytes.
            if (localFile.Size > tinyMaxSize && localFile.Size <= blockSize)
            {
                var bytes = File.ReadAllBytes(fileInfo.FullName);
                //小文件， 先获取MD5.
                if (string.IsNullOrEmpty(localFile.MD5))
                {
                    localFile.MD5 = MD5Util.ComputeMD5(bytes);
                }
                //检测， 如果成功直接返回结果
                var uploadDTO = svc.UploadCheck(string.Empty, SyncData.CloudParendId, SyncData.CloudFileType, localFile.FileName, localFile.Size,
                    UnixTimestamp.ToDateTime(localFile.LastWriteTime), localFile.MD5, ixvatro.client.domain.model.dto.UploadType.Single.ToString(), true, false);
                // A positive fileId means the server already holds matching content, so no bytes
                // are sent.
                if (uploadDTO.fileId > 0)
                {
                    UpdateCloudFileInfo(uploadDTO);
                    return;
                }
                SyncData.UploadId = uploadDTO.uploadId;
                //直接调用上传接口
                var fileDTO = svc.UploadSingle(SyncData.UploadId, SyncData.CloudParendId, localFile.FileName, localFile.Size, 
                    UnixTimestamp.ToDateTime(localFile.LastWriteTime), localFile.MD5, bytes, SyncData.CloudFileType, true, false);
                UpdateCloudFileInfo(fileDTO);
                return;
            }
            if (localFile.Size > blockSize && localFile.Size <= singleMaxSize)
            {
                // Files in this range are not read whole with ReadAllBytes. The MD5 is computed
                // from the FileInfo and the content goes up in blocks, so cancel and pause are
                // checked just before the hash.
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                TaskInfo.PauseEvent.WaitOne();
                //不加快传， 因为同org, 同org , name , Md5 , length 的文件在 7分钟之内， 查找到相似文件。
                if (string.IsNullOrEmpty(localFile.MD5))
                {
                    localFile.MD5 = MD5Util.ComputeMD5(fileInfo);
                }
                //检测， 如果成功直接返回结果
                var uploadDTO = svc.UploadCheck(SyncData.UploadId, SyncData.CloudParendId, SyncData.CloudFileType, localFile.FileName, localFile.Size,
                    UnixTimestamp.ToDateTime(localFile.LastWriteTime), localFile.MD5, ixvatro.client.domain.model.dto.UploadType.Section.ToString(), true, false);
                if (uploadDTO.fileId > 0)
                {
                    UpdateCloudFileInfo(uploadDTO);
                    return;
                }
                // Resumes where the server says it stopped: uploadedSize becomes TransmittedBytes,
                // which UploadSection seeks to before reading.
                SyncData.UploadId = uploadDTO.uploadId;
                SyncData.TransmittedBytes = uploadDTO.uploadedSize;
                // UploadSection reads from TransmittedBytes to end of file. The completion call
                // that follows sends the record's QMD5 as stored, since this size range never
                // computes it.
                UploadSection();
                //调用合并几口。
                var completeFileDTO = svc.UploadComplete(SyncData.UploadId, SyncData.CloudParendId, localFile.FileName, localFile.Size,
                    UnixTimestamp.ToDateTime(localFile.LastWriteTime), localFile.MD5, localFile.QMD5, SyncData.CloudFileType, true, false);

                UpdateCloudFileInfo(completeFileDTO);
                return;
            }

            //检查QMD5 是否存在, 大文件才做快传
            if (TaskInfo.CancelToken.IsCancellationRequested)
            {
                TaskInfo.CancelToken.ThrowIfCancellationRequested();
            }
            TaskInfo.PauseEvent.WaitOne();
            // For the largest files the QMD5 is always recomputed here. QuickCheck then decides
            // between a full-MD5 check and resuming with the upload id it returns.
            localFile.QMD5 = MD5Util.ComputeQMD5(fileInfo.FullName);
            var result = svc.QuickCheck(SyncData.UploadId, SyncData.CloudParendId,SyncData.CloudFileType,localFile.FileName, localFile.Size, localFile.QMD5, false, true);
            // On Qmd5Conflict the code falls back to the same check-then-section flow as the
            // mid-size path, computing the full MD5 first if the record lacks it.
            if (result.Qmd5Conflict)
            {
                if (string.IsNullOrEmpty(localFile.MD5))
                {
                    if (TaskInfo.CancelToken.IsCancellationRequested)
                    {
                        TaskInfo.CancelToken.ThrowIfCancellationRequested();
                    }
                    TaskInfo.PauseEvent.WaitOne();
                    //如果快检失败， 开始真正的上传, 需要计算完整文件的MD5.
                    localFile.MD5 = MD5Util.ComputeMD5(fileInfo);
                }

                //检测， 如果成功直接返回结果
                var uploadDTO = svc.UploadCheck(SyncData.UploadId, SyncData.CloudParendId, SyncData.CloudFileType, localFile.FileName, localFile.Size,
                    UnixTimestamp.ToDateTime(localFile.LastWriteTime), localFile.MD5, ixvatro.client.domain.model.dto.UploadType.Section.ToString(), true, false);
                if (uploadDTO.fileId > 0)
                {
                    UpdateCloudFileInfo(uploadDTO);
                    return;
                }
                SyncData.UploadId = uploadDTO.uploadId;
                SyncData.TransmittedBytes = uploadDTO.uploadedSize;
                // The upload id and offset are saved before the long transfer, so they are stored
                // even if the transfer is interrupted.
                SyncData.Save();
                //重新上传
                UploadSection();

                 //调用合并几口。
                var completeFileDTO = svc.UploadComplete(SyncData.UploadId, SyncData.CloudParendId, localFile.FileName, localFile.Size,
                    UnixTimestamp.ToDateTime(localFile.LastWriteTime), localFile.MD5, localFile.QMD5, SyncData.CloudFileType, true, false);

                UpdateCloudFileInfo(completeFileDTO);
                return;
            }
            else
            {
                // QuickCheck supplies the upload id and resume offset directly, without a
                // full-file MD5 call.
                SyncData.UploadId = result.UploadId;
                SyncData.TransmittedBytes = result.UploadedSize;
                SyncData.Save();
                // Without a stored MD5, UploadSectionWithMd5 hashes the whole file while sending,
                // so UploadComplete below receives it; with one, plain UploadSection is enough.
                if (string.IsNullOrEmpty(localFile.MD5))
                {
                    UploadSectionWithMd5();
                }
                else
                {
                    UploadSection();
                }

                //调用合并几口。
                var fileDTO = svc.UploadComplete(SyncData.UploadId, SyncData.CloudParendId, localFile.FileName, localFile.Size,
                    UnixTimestamp.ToDateTime(localFile.LastWriteTime), localFile.MD5, localFile.QMD5, SyncData.CloudFileType, true, false);

                UpdateCloudFileInfo(fileDTO);
                return;
            }            
        }
        /// <summary>
        /// 分段上传
        /// </summary>
        private void UploadSection()
        {
            if (TaskInfo.CancelToken.IsCancellationRequested)
            {
                TaskInfo.CancelToken.ThrowIfCancellationRequested();
            }
            TaskInfo.PauseEvent.WaitOne();
            using (FileStream fs = fileInfo.OpenRead())
            {
                // Resumes from TransmittedBytes; with 0 the whole file is sent.
                fs.Seek(SyncData.TransmittedBytes, SeekOrigin.Begin);
                // One buffer of blockSize bytes is reused for every read.
                byte[] bytes = new byte[blockSize];

                while (true)
                {
                    if (TaskInfo.CancelToken.IsCancellationRequested)
                    {
                        TaskInfo.CancelToken.ThrowIfCancellationRequested();
                    }
                    TaskInfo.PauseEvent.WaitOne();
                    int i = fs.Read(bytes, 0, blockSize);
                    if (i == 0)
                    {
                        return;
                    }
                    // Each section carries its own MD5, its offset and the whole file size. The
                    // next offset is the server's UploadedSize, not the offset plus the bytes
                    // read.
                    if (i == blockSize)
                    {
                        var md5 = MD5Util.ComputeMD5(bytes);
                        var svcDTO = svc.UploadSection(SyncData.UploadId, SyncData.TransmittedBytes, blockSize, md5, SyncData.Size, bytes);
                        SyncData.TransmittedBytes = svcDTO.UploadedSize;
                        // Progress is a fraction from 0 to 1; for example, 8 MB sent of 32 MB
                        // gives 0.25.
                        SyncData.Progress = Convert.ToDouble(SyncData.TransmittedBytes) / Convert.ToDouble(SyncData.Size);
                    }
                    else
                    {
                        // A short read is copied into an array of exactly that length, so neither
                        // the hash nor the body includes leftover bytes from the previous block.
                        byte[] tempBytes = new byte[i];
                        Array.Copy(bytes, tempBytes, i);
                        var md5 = MD5Util.ComputeMD5(tempBytes);
                        var svcDTO = svc.UploadSection(SyncData.UploadId, SyncData.TransmittedBytes, i, md5, SyncData.Size, tempBytes);
                        SyncData.TransmittedBytes = svcDTO.UploadedSize;
                        SyncData.Progress = Convert.ToDouble(SyncData.TransmittedBytes) / Convert.ToDouble(SyncData.Size);
                    }
                }
            }
        }

        /// <summary>
        /// 分段上传， 同时计算整个文件的md5
        /// </summary>
        private void UploadSectionWithMd5()
        {
            if (TaskInfo.CancelToken.IsCancellationRequested)
            {
                TaskInfo.CancelToken.ThrowIfCancellationRequested();
            }
            TaskInfo.PauseEvent.WaitOne();
            //需要计算md5
            MD5Util md5Calculator = MD5Util.Create();
            byte[] bytes = new byte[blockSize];
            using (FileStream fs = fileInfo.OpenRead())
            {
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                TaskInfo.PauseEvent.WaitOne();
                // This loop hashes the part already uploaded. With blockSize B and
                // TransmittedBytes 2B, the first two blocks are hashed, and the third read
                // (position 3B) breaks. With TransmittedBytes 0 nothing is hashed. A short last
                // block is hashed only as far as it was read.
                int read;
                while ((read = fs.Read(bytes, 0, blockSize)) > 0)
                {
                    if (fs.Position > SyncData.TransmittedBytes)
                    {
                        break;
                    }
                    md5Calculator.TransformBlock(read == blockSize ? bytes : bytes.Take(read).ToArray());
                }
                // The hashing loop may have read past the resume point, so the stream is moved
                // back to TransmittedBytes before sending.
                fs.Seek(SyncData.TransmittedBytes, SeekOrigin.Begin);
                while (true)
                {
                    int i = fs.Read(bytes, 0, blockSize);
                    if (i == 0)
                    {
                        break;
                    }
                    if (TaskInfo.CancelToken.IsCancellationRequested)
                    {
                        TaskInfo.CancelToken.ThrowIfCancellationRequested();
                    }
                    TaskInfo.PauseEvent.WaitOne();
                    if (i == blockSize)
                    {
                        var md5 = MD5Util.ComputeMD5(bytes);
                        var svcDTO = svc.UploadSection(SyncData.UploadId, SyncData.TransmittedBytes, blockSize, md5, SyncData.Size, bytes);
                        SyncData.TransmittedBytes = svcDTO.UploadedSize;
                        SyncData.Progress = Convert.ToDouble(SyncData.TransmittedBytes) / Convert.ToDouble(SyncData.Size);
                        // Each block is fed to the running hash after its upload, which keeps the
                        // hash in file order.
                        md5Calculator.TransformBlock(bytes);
                    }
                    else
                    {
                        byte[] tempBytes = new byte[i];
                        Array.Copy(bytes, tempBytes, i);
                        var md5 = MD5Util.ComputeMD5(tempBytes);
                        var svcDTO = svc.UploadSection(SyncData.UploadId, SyncData.TransmittedBytes, i, md5, SyncData.Size, tempBytes);
                        SyncData.TransmittedBytes = svcDTO.UploadedSize;
                        SyncData.Progress = Convert.ToDouble(SyncData.TransmittedBytes) / Convert.ToDouble(SyncData.Size);
                        md5Calculator.TransformBlock(tempBytes);
                    }
                }

                // Stored on the local record, so UploadComplete and the later localFile.Save
                // receive the full MD5.
                localFile.MD5 = md5Calculator.TransformFinal();
            }
        }

        /// <summary>
        /// 更新本地和云端文件信息
        /// </summary>
        /// <param name="fileDto"></param>
        private void UpdateCloudFileInfo(ixvatro.client.domain.model.dto.FileNewDTO fileDto)
        {
            // Copies the server's result into the cloud record and the sync item. Setting Stage OK
            // is what ends the retry loop in Execute. SyncData.Size takes the server's size.
            cloudFile.fileId = fileDto.fileId;
            cloudFile.name = fileDto.name;
            cloudFile.version = fileDto.version;
            cloudFile.parentId = fileDto.parentId;
            cloudFile.lastModified = fileDto.lastModified;
            cloudFile.md5 = fileDto.md5;
            cloudFile.size = fileDto.size;
            cloudFile.path = fileDto.fullPath;

            SyncData.CloudFileId = cloudFile.fileId;
            SyncData.CloudLastModified = UnixTimestamp.ToDateTime(cloudFile.lastModified);
            SyncData.CloudSize = cloudFile.size;
            SyncData.CloudParendId = cloudFile.parentId;
            SyncData.Size = cloudFile.size;
            SyncData.Stage = ExecStage.OK;
        }

        /// <summary>
        /// 执行
        /// </summary>
        public override void Execute()
        {
            try
            {
                base.Execute();
                localFile = SyncData.LocalFileInfo;
                cloudFile = SyncData.CloudFileInfo;
                // Items already OK, Conflict or Error are skipped, so running a finished command
                // again does nothing; Start is accepted so an interrupted item can run again.
                if (SyncData.Stage == ExecStage.New || SyncData.Stage == ExecStage.Start)
                {
                    SyncData.Stage = ExecStage.Start;
                    logger.Debug($"文件上传，{SyncData.SyncPath}, {SyncData.Stage}");
                    SyncData.CloudFileType = TaskInfo.CloudFileType;
                    fileInfo = new FileInfo(localFile.FullPath);
                    if (fileInfo.Exists)
                    {
                        if (TaskInfo.CancelToken.IsCancellationRequested)
                        {
                            TaskInfo.CancelToken.ThrowIfCancellationRequested();
                        }
                        // A parent id of 0 means not yet assigned. Top-level items use the task's
                        // cloud folder, and nested items take the cloud id of their parent item,
                        // which must be in SubSyncItems because First throws otherwise.
                        if (SyncData.CloudParendId == 0)
                        {
                            if (SyncData.ParentId == 0)
                            {
                                SyncData.CloudParendId = TaskInfo.CloudFolderId;
                            }
                            else
                            {
                                var parentSyncData = TaskInfo.SubSyncItems.First(x => x.Id == SyncData.ParentId);
                                SyncData.CloudParendId = parentSyncData.CloudFileId;
                            }
                        }
                        // Still 0 here means the parent has no cloud id yet, so the upload is
                        // refused with an AppException, which the general handler below records.
                        if (SyncData.CloudParendId == 0)
                        {
                            throw new AppException("没有分配云端目录！");
                        }
                        // Makes up to three calls to UploadFile; only a return with Stage OK stops
                        // early.
                        int tryCount = 0; /*上传失败后尝试三次*/
                        while (tryCount < 3)
                        {
                            if (TaskInfo.CancelToken.IsCancellationRequested)
                            {
                                TaskInfo.CancelToken.ThrowIfCancellationRequested();
                            }
                            UploadFile();
                            if (SyncData.Stage == ExecStage.OK)
                            {
                                // The local record is always saved on success; the cloud record is
                                // saved only in Sync mode, not in Backup.
                                localFile.Save();
                                if (TaskInfo.SyncType == SyncType.Sync)
                                {
                                    cloudFile.Save();
                                }
                                SyncData.Progress = 1;
                                // Clearing the offset after success leaves no resume point on the
                                // finished item.
                                SyncData.TransmittedBytes = 0;
                                logger.Debug("上传文件成功， " + localFile.FullPath);
                                break;
                            }
                            else
                            {
                                // On failure the offset is cleared as well, so the next attempt
                                // sends sections from 0 unless a server check returns another
                                // offset.
                                SyncData.Progress = 0;
                                SyncData.TransmittedBytes = 0;
                                logger.Error("上传文件失败, " + localFile.FullPath + ", 错误信息： " + SyncData.Message);
                                // Waits three seconds before the next attempt; after the third
                                // failure the loop ends with Stage still Error.
                                Thread.Sleep(3 * 1000);
                            }
                            tryCount++;
                        }
                        // Task state is saved once after the attempts, whatever their outcome.
                        TaskInfo.Save();
                    }
                    else
                    {
                        SyncData.Message = "本地文件被删除， 上传错误！ ";
                        SyncData.Stage = ExecStage.Error;
                        logger.Error(SyncData.Message);
                        TaskInfo.Save();
                    }
                }
            }
            catch (IOException ioe)
            {
                // Every handler marks the item Error with a message; file access errors raised
                // while reading land here.
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = ioe.Message;
                TaskInfo.Save();
                logger.Error(ioe, SyncData.Message);
            }
            catch (OperationCanceledException oe) /*用户终止同步任务*/
            {
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = "同步任务被用户终止！ " + oe.Message;
                TaskInfo.Save();
                logger.Error(oe, SyncData.Message);
            }
            catch (RestException restEx)
            {
                // Service errors are turned into a message through ErrorMessage by their code;
                // unlike the other handlers, this one does not call TaskInfo.Save.
                var msg = ErrorMessage.GetMessage(restEx.Code);
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = msg;
                logger.Error(restEx, SyncData.Message);

            }
            catch (Exception ex)
            {
                // Any other exception, including the AppException for a missing cloud parent, is
                // recorded here with a prefixed message.
                SyncData.Stage = ExecStage.Error;
                SyncData.Message = "文件上传失败！" + ex.Message;
                TaskInfo.Save();
                logger.Error(ex, SyncData.Message);
            }
        }
    }

}
