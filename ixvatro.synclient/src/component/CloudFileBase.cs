using LiteDB;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// Cloud file base class, I am a POCO
    /// </summary>
    public abstract class CloudFileBase
    {

        /// <summary>
        /// defaut primary key
        /// </summary>
        [BsonId]
        public long Id { get; set; }

        /// <summary>
        /// syncPath of file 相对云端根目录的相对目录
        /// </summary>
        public string SyncPath { get; set; }

        /// <summary>
        /// type of file , [ folder, private, public, share]
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// version of file
        /// </summary>
        public long version { get; set; }


        /// <summary>
        /// 文件大小
        /// </summary>
        public long size { get; set; }


        /// <summary>
        /// 云端完整路径
        /// </summary>
        public string path { get; set; }

        /// <summary>
        /// 父文件ID
        /// </summary>
        public long parentId { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public long lastModified { get; set; }

        /// <summary>
        /// 变动状态
        /// </summary>
        [BsonIgnore]
        public ModifyState State { get; set; }


        /// <summary>
        /// 任务主键
        /// </summary>
        public long TaskId { get; set; }


    }
}
