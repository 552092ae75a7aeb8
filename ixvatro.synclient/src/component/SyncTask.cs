using System.Collections.Generic;
using System.Threading;
using LiteDB;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// A local folder kept in sync with a cloud folder. Stored in the folder's own database.
    /// </summary>
    public class SyncTask
    {
        [BsonId]
        public long Id { get; set; }

        public string LocalPath { get; set; }

        /// <summary>
        /// The cloud folder's full path, such as "/个人文件".
        /// </summary>
        public string CloudPath { get; set; }

        public long CloudFolderId { get; set; }

        public string CloudFileType { get; set; }

        public SyncType SyncType { get; set; }

        [BsonIgnore]
        public CancellationToken CancelToken { get; set; }

        /// <summary>
        /// Set while the task runs; reset pauses the transfers.
        /// </summary>
        [BsonIgnore]
        public ManualResetEvent PauseEvent { get; set; } = new ManualResetEvent(true);

        [BsonIgnore]
        public List<SyncItem> SubSyncItems { get; set; } = new List<SyncItem>();

        public void Save()
        {
            MyCache.GetLocalDB(this).GetCollection<SyncTask>().Upsert(this);
        }
    }
}
