using System;
using LiteDB;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// One file or folder of a task's analysis and the command that it needs.
    /// </summary>
    public class SyncItem
    {
        [BsonId]
        public long Id { get; set; }
        public long TaskId { get; set; }
        /// <summary>
        /// Id of the parent folder's item; 0 at the top.
        /// </summary>
        public long ParentId { get; set; }
        public string SyncPath { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// 本地完整路径
        /// </summary>
        public string FullName { get; set; }
        public EntityType EntityType { get; set; }
        public int PathDepth { get; set; }
        public CommandType CmdType { get; set; }
        public ExecStage Stage { get; set; }
        public string Message { get; set; }
        public long Size { get; set; }
        public long CloudSize { get; set; }
        public long CloudFileId { get; set; }
        public long CloudParendId { get; set; }
        public string CloudFileType { get; set; }
        public DateTime CloudLastModified { get; set; }
        public string UploadId { get; set; }
        public long TransmittedBytes { get; set; }
        /// <summary>
        /// 0 to 1.
        /// </summary>
        public double Progress { get; set; }

        public LocalFile LocalFileInfo { get; set; }
        public CloudFile CloudFileInfo { get; set; }
        public LocalFolder LocalFolderInfo { get; set; }
        public CloudFolder CloudFolderInfo { get; set; }

        public void Save()
        {
            MyCache.GetLocalDB(TaskId).GetCollection<SyncItem>().Upsert(this);
        }
    }
}
