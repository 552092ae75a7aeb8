/*
 * Stores a cloud folder as a record in the task's LiteDB database. The record is built either from
 * a server folder DTO or from a local folder that has to be created in the cloud. Save and Delete
 * open the collection on first use through MyCache, keyed by TaskId, so TaskId must be set before
 * either is called. SyncPath serves as the record's key: Save keeps one record per SyncPath, and
 * Delete removes a folder together with every record whose SyncPath begins with it.
 */
using System;
using LiteDB;
using Newtonsoft.Json;
using ixvatro.client.domain.model.dto;
using System.IO;
using System.Linq.Expressions;

namespace ixvatro.synclient.component
{

    public class CloudFolder : CloudFileBase
    {

        public CloudFolder()
        { }

        /// <summary>
        /// Accepts only DTOs whose folder flag is set and throws ArgumentException otherwise. Id is
        /// a new local key from IdGenerator, while folderId keeps the server's file id.
        /// </summary>
        public CloudFolder(FileNewDTO dto, SyncTask syncTask)
        {

            if (dto.folder)
            {
                // SyncPath comes from the task's cloud root and the DTO's full path through
                // PathHelper, giving a path relative to the cloud root.
                var syncPath = PathHelper.GetCloudFolderSyncPath(syncTask.CloudPath, dto.path);
                this.Id = IdGenerator.Next();
                this.folderId = dto.fileId;
                this.type = dto.type;
                this.name = dto.name;
                this.version = dto.version;
                this.size = dto.size;
                this.lastModified = dto.lastModified;
                this.parentId = dto.parentId;
                this.path = dto.path;
                this.SyncPath = syncPath;
                this.TaskId = syncTask.Id;
                this.State = ModifyState.None;
            }
            else
            {
                throw new ArgumentException("DTO 的类型错误！");
            }

        }

        /// <summary>
        /// Describes a local folder that has no server counterpart yet, so folderId, size, version
        /// and lastModified all start at 0. The type comes from the task's CloudFileType, but
        /// TaskId is taken from the local folder.
        /// </summary>
        public CloudFolder(LocalFolder localFolder, SyncTask syncTask)
        {
            // Path.Combine joins the task's cloud root and the relative path with the platform
            // separator; if SyncPath is rooted, Path.Combine returns SyncPath alone.
            string remotePath = Path.Combine(syncTask.CloudPath, localFolder.SyncPath);
            this.Id = IdGenerator.Next();
            this.folderId = 0;
            this.type = syncTask.CloudFileType;
            this.name = localFolder.FolderName;
            this.path = remotePath;
            this.size = 0;
            this.version = 0;
            this.lastModified = 0;
            this.TaskId = localFolder.TaskId;
            this.SyncPath = localFolder.SyncPath;
            this.State = ModifyState.None;
        }

        /// <summary>
        /// 云端文件Id
        /// </summary>
        public long folderId { get; set; }

        /// <summary>
        /// Cached collection handle, filled by GetLocalDB on first use and reused after that.
        /// </summary>
        private ILiteCollection<CloudFolder> cloudFolderCol;

        private void GetLocalDB()
        {
            if (cloudFolderCol == null)
            {
                var db = MyCache.GetLocalDB(this.TaskId);
                cloudFolderCol = db.GetCollection<CloudFolder>();
            }
        }

        public void Save()
        {
            GetLocalDB();
            // Looks the record up by SyncPath, not by Id, because a folder rebuilt from a DTO or a
            // local folder gets a fresh Id each time.
            var cloudFolder = cloudFolderCol.FindOne(x => x.SyncPath == this.SyncPath);
            if (cloudFolder == null) //insert
            {
                cloudFolderCol.Insert(this);
            }
            else
            {
                // The same Id means this object was loaded or saved before, so it is updated in
                // place.
                if (cloudFolder.Id == this.Id) //update
                {
                    cloudFolderCol.Update(this);
                }
                else //delete then insert
                {
                    // A different Id at the same SyncPath replaces the old record, so only one
                    // record per SyncPath remains after Save.
                    cloudFolderCol.Delete(cloudFolder.Id);
                    cloudFolderCol.Insert(this);
                }
            }
        }

        public void Delete()
        {
            GetLocalDB();
            // A prefix match on SyncPath removes the folder's own record along with the records
            // stored under it.
            cloudFolderCol.DeleteMany(x => x.SyncPath.StartsWith(this.SyncPath));
        }

        /// <summary>
        /// Serialises the public properties, including State, which is only excluded from LiteDB
        /// storage; the private collection field is left out.
        /// </summary>
        public string ToJson() {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
