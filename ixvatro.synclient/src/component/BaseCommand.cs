using System;
using System.Collections.Generic;
using NLog;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.service;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// command base class
    /// </summary>
    public abstract class BaseCommand : ISyncCommand
    {
        /// <summary>
        /// service class for client
        /// </summary>
        protected PelrafenService svc = new PelrafenService();
        /// <summary>
        /// Logger
        /// </summary>
        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// max size of the tiny file
        /// </summary>
        protected static readonly int tinyMaxSize = 8 * 1024; //8K
        /// <summary>
        /// the size of of block, 4M
        /// </summary>
        protected static readonly int blockSize = 4 * 1024 * 1024; //4M
        /// <summary>
        /// max size of the single uploading file
        /// </summary>
        protected static readonly int singleMaxSize = MyConstants.FileUploadSingleMaxSize; //64M
        /// <summary>
        /// task info
        /// </summary>
        public SyncTask TaskInfo { get; set; }
        /// <summary>
        /// sync data
        /// </summary>
        public SyncItem SyncData { get; set; }
        /// <summary>
        /// default constructor
        /// </summary>
        public BaseCommand()
        {

        }
        /// <summary>
        /// construct
        /// </summary>
        /// <param name="syncData">sync data</param>
        /// <param name="syncTask">task info</param>
        public BaseCommand(SyncItem syncData, SyncTask syncTask)
        {
            this.SyncData = syncData;
            this.TaskInfo = syncTask;
        }

        /// <summary>
        /// create folder by a relative path
        /// </summary>
        /// <param name="cloudFolderId">parent folder</param>
        /// <param name="pathName">relative path</param>
        /// <param name="folderType">folder type</param>
        /// <returns></returns>
        protected List<FolderDTO> CreateCloudFolderByPath(Int64 cloudFolderId, string pathName, string folderType)
        {
            // Cancellation is checked before any server call, so a cancelled task raises
            // OperationCanceledException instead of creating folders.
            if (TaskInfo.CancelToken.IsCancellationRequested) {
                TaskInfo.CancelToken.ThrowIfCancellationRequested();
            }

            // Id 0 counts as missing. Folders built from a local folder carry folderId 0 until
            // they exist in the cloud.
            if (cloudFolderId == 0) {
                throw new ArgumentNullException(nameof(cloudFolderId));
            }
            if (string.IsNullOrEmpty(pathName))
            {
                throw new ArgumentNullException(nameof(pathName));
            }

            // One call creates every missing folder along the relative path under the given parent
            // and returns the resulting folder list.
            return svc.CreateMultiFolderByPath(cloudFolderId, pathName, folderType, true, false).files;
        }

        /// <summary>
        /// execute command
        /// </summary>
        public virtual void Execute()
        {
            // Only the conflict case is handled here. Returning does not stop an override, so
            // derived commands check Stage afterwards, and a conflicted item never passes their
            // New check.
            if (SyncData.Stage == ExecStage.Conflict)
            {
                SyncData.Message = "本地文件和云端文件冲突，需要手动解决冲突！";
                logger.Error(SyncData.Message);
                return;
            }
        }

    }
}
