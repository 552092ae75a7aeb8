/*
 * Base for synchronization commands: it carries the task and item being processed, a service
 * client and a shared logger, and offers a helper that creates a cloud folder path and records
 * each folder the service reports in the folder cache. Execute is virtual; the base version only
 * handles items in the conflict stage.
 */
using NLog;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.service;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ixvatro.synclient.component
{
    public abstract class Command
    {
        protected PelrafenService svc = new PelrafenService();
        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();

        protected static readonly int tinyMaxSize = 8192; //8Kb
        protected static readonly int blockSize = 4194304; //4Mb
        protected static readonly int singleMaxSize = 67108864; //64Mb

        /// <summary>
        /// 任务
        /// </summary>
        public SyncTask TaskInfo { get; set; }

        /// <summary>
        /// 任务项
        /// </summary>
        public SyncItem SyncItemInfo { get; set; }
        /// <summary>
        /// Stops first if the task's token is cancelled. Otherwise it asks the service to create
        /// the whole path, which may create several levels at once, fills the cache from the
        /// returned folders, and then reads the result back from the cache by pathName.
        /// </summary>
        protected async Task<CloudFolder> CreateCloudFolder(long cloudFolderId, string pathName, string folderType)
        {
            if (TaskInfo.CancelToken.IsCancellationRequested)
            {
                TaskInfo.CancelToken.ThrowIfCancellationRequested();
            }

            // A zero id is rejected the same way as a missing path.
            if (cloudFolderId == 0)
            {
                throw new ArgumentNullException(nameof(cloudFolderId));
            }

            if (string.IsNullOrEmpty(pathName))
            {
                throw new ArgumentNullException(nameof(pathName));
            }

            //多层级目录，会产生一次创建多层级目录的问题，需返回所有创建的目录，检查是否有添加缓存，没有则需添加缓存。
            FolderListDto folderListDto;

            folderListDto = svc.CreateMultiFolderByPath(cloudFolderId, pathName, folderType, true, false);

            // The task is looked up again by the item's TaskId so that its CloudPath can turn each
            // returned folder path into a sync path.
            SyncTask mySyncTask = SyncTask.Get(SyncItemInfo.TaskId);
            foreach (FolderDTO folderDTO in folderListDto.Files)
            {
                string syncPath = PathHelper.GetCloudFolderSyncPath(mySyncTask.CloudPath, folderDTO.Path);
                // Folders that map to an empty sync path are skipped and never cached.
                if (!string.IsNullOrEmpty(syncPath))
                {
                    CloudFolder cloudFolder = MyCache.GetCloudFolder(syncPath);
                    // A folderId of 0 marks an entry not yet filled; cached entries that already
                    // have an id keep their values.
                    if (cloudFolder.folderId == 0)
                    {
                        cloudFolder.folderId = folderDTO.FileId;
                        cloudFolder.name = folderDTO.Name;
                        cloudFolder.version = folderDTO.Version;
                        cloudFolder.size = folderDTO.Size;
                        cloudFolder.path = folderDTO.Path;
                        cloudFolder.parentId = folderDTO.ParentId;
                        cloudFolder.lastModified = folderDTO.UpdateTime;
                        cloudFolder.State = ModifyState.NoChange;
                        MyCache.Put(cloudFolder);
                    }
                }
            }

            return MyCache.GetCloudFolder(pathName);
        }
        /// <summary>
        /// Base behaviour for a conflicted item: it sets the message, logs it as an error and
        /// returns. For any other stage it does nothing.
        /// </summary>
        public virtual void Execute()
        {
            if (SyncItemInfo.ExeStage == ExecuteStage.Conflict)
            {
                SyncItemInfo.Message = $"本地文件和云端文件冲突，需要手动解决冲突！";
                logger.Error(SyncItemInfo.Message);
                return;
            }
        }
    }
}
