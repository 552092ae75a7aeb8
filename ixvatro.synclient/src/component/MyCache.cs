using System.Collections.Generic;
using System.IO;
using LiteDB;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// Each task's LiteDB database, in &lt;LocalPath&gt;/.localdb/, opened once and kept.
    /// </summary>
    public static class MyCache
    {
        private static readonly Dictionary<string, LiteDatabase> databases = new Dictionary<string, LiteDatabase>();
        private static readonly Dictionary<long, LiteDatabase> taskDatabases = new Dictionary<long, LiteDatabase>();

        public static LiteDatabase GetLocalDB(SyncTask task)
        {
            lock (databases)
            {
                string folder = Path.GetFullPath(Path.Combine(task.LocalPath, MyConstants.DBPATH));
                if (!databases.TryGetValue(folder, out LiteDatabase db))
                {
                    Directory.CreateDirectory(folder);
                    // Under Mono LiteDB's own reading streams miss its writer's last page and its checkpoint fails: one stream a file.
                    db = new LiteDatabase(new FileStream(Path.Combine(folder, "sync.db"), FileMode.OpenOrCreate),
                        null, new FileStream(Path.Combine(folder, "sync-log.db"), FileMode.OpenOrCreate));
                    databases[folder] = db;
                }
                taskDatabases[task.Id] = db;
                return db;
            }
        }

        /// <summary>
        /// The database of a task that has already opened it.
        /// </summary>
        public static LiteDatabase GetLocalDB(long taskId)
        {
            lock (databases)
            {
                return taskDatabases[taskId];
            }
        }
    }
}
