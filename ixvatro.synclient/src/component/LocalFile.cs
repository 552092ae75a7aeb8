using System.IO;
using LiteDB;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// Local record of a file, the twin of CloudFile, with one row per SyncPath.
    /// </summary>
    public class LocalFile
    {
        public LocalFile() { }

        public LocalFile(FileInfo fileInfo, SyncTask syncTask)
        {
            this.Id = IdGenerator.Next();
            this.TaskId = syncTask.Id;
            this.SyncPath = PathHelper.GetLocalFileSyncPath(syncTask.LocalPath, fileInfo.FullName);
            this.FileName = fileInfo.Name;
            this.FullPath = fileInfo.FullName;
            this.Size = fileInfo.Length;
            this.LastWriteTime = UnixTimestamp.ToTimestamp(fileInfo.LastWriteTime);
            this.MD5 = string.Empty;
            this.QMD5 = string.Empty;
            this.State = ModifyState.None;
        }

        /// <summary>
        /// Builds the local record of a file that so far is only in the cloud: size 0 and no hashes
        /// until it is downloaded.
        /// </summary>
        public LocalFile(CloudFile cloudFile, SyncTask syncTask)
        {
            this.Id = IdGenerator.Next();
            this.TaskId = syncTask.Id;
            this.SyncPath = cloudFile.SyncPath;
            this.FileName = cloudFile.name;
            this.FullPath = Path.Combine(syncTask.LocalPath, cloudFile.SyncPath);
            this.MD5 = string.Empty;
            this.QMD5 = string.Empty;
            this.State = ModifyState.None;
        }

        [BsonId]
        public long Id { get; set; }
        public long TaskId { get; set; }
        public string SyncPath { get; set; }
        public string FileName { get; set; }
        public string FullPath { get; set; }
        public long Size { get; set; }
        /// <summary>
        /// Unix timestamp in milliseconds.
        /// </summary>
        public long LastWriteTime { get; set; }
        public string MD5 { get; set; }
        public string QMD5 { get; set; }

        [BsonIgnore]
        public ModifyState State { get; set; }

        public void Save()
        {
            var col = MyCache.GetLocalDB(TaskId).GetCollection<LocalFile>();
            col.DeleteMany(x => x.SyncPath == this.SyncPath && x.Id != this.Id);
            col.Upsert(this);
        }

        public void Delete()
        {
            MyCache.GetLocalDB(TaskId).GetCollection<LocalFile>().DeleteMany(x => x.SyncPath == this.SyncPath);
        }
    }
}
