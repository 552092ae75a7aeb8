using System.IO;
using LiteDB;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// Local record of a folder, the twin of CloudFolder, with one row per SyncPath.
    /// </summary>
    public class LocalFolder
    {
        public LocalFolder() { }

        public LocalFolder(DirectoryInfo dir, SyncTask syncTask)
        {
            this.Id = IdGenerator.Next();
            this.TaskId = syncTask.Id;
            this.SyncPath = PathHelper.GetLocalFolderSyncPath(syncTask.LocalPath, dir.FullName);
            this.FolderName = dir.Name;
            this.FullPath = dir.FullName;
            this.LastWriteTime = UnixTimestamp.ToTimestamp(dir.LastWriteTime);
            this.State = ModifyState.None;
        }

        /// <summary>
        /// Builds the local record of a folder that so far is only in the cloud.
        /// </summary>
        public LocalFolder(CloudFolder cloudFolder, SyncTask syncTask)
        {
            this.Id = IdGenerator.Next();
            this.TaskId = syncTask.Id;
            this.SyncPath = cloudFolder.SyncPath;
            this.FolderName = cloudFolder.name;
            this.FullPath = Path.Combine(syncTask.LocalPath, cloudFolder.SyncPath);
            this.State = ModifyState.None;
        }

        [BsonId]
        public long Id { get; set; }
        public long TaskId { get; set; }
        public string SyncPath { get; set; }
        public string FolderName { get; set; }
        public string FullPath { get; set; }
        public long Size { get; set; }
        public long LastWriteTime { get; set; }

        [BsonIgnore]
        public ModifyState State { get; set; }

        public void Save()
        {
            var col = MyCache.GetLocalDB(TaskId).GetCollection<LocalFolder>();
            col.DeleteMany(x => x.SyncPath == this.SyncPath && x.Id != this.Id);
            col.Upsert(this);
        }

        /// <summary>
        /// Drops this folder's row and the rows of the folders under it.
        /// </summary>
        public void Delete()
        {
            MyCache.GetLocalDB(TaskId).GetCollection<LocalFolder>().DeleteMany(x => x.SyncPath.StartsWith(this.SyncPath));
        }
    }
}
