/*
 * Holds one cloud file record for a sync task and keeps it in that task's LiteDB collection. It is
 * built either from a service DTO, which must describe a file, or from a LocalFile that has no
 * cloud copy yet. Save and Delete then match stored records by SyncPath rather than by Id.
 */
using LiteDB;
using Newtonsoft.Json;
using ixvatro.client.domain.model.dto;
using System.IO;

namespace ixvatro.synclient.component
{
    public class CloudFile : CloudFileBase
    {
        public CloudFile() { }
        /// <summary>
        /// A folder DTO throws ArgumentException. The new record gets a fresh Id and starts
        /// Unchanged; the scan code changes the state afterwards.
        /// </summary>
        public CloudFile(FileNewDTO dto, SyncTask syncTask)
        {
            if (dto.folder == false)
            {
                string syncPath = PathHelper.GetCloudFileSyncPath(syncTask.CloudPath, dto.path);
                this.Id = IdGenerator.Next();
                this.fileId = dto.fileId;//扫描云端文件使用
                this.type = dto.type;
                this.name = dto.name;
                this.version = dto.version;
                this.size = dto.size;
                this.lastModified = dto.lastModified;
                this.md5 = dto.md5;
                this.qmd5 = dto.qmd5;
                this.parentId = dto.parentId;
                this.path = dto.path;

                this.SyncPath = syncPath;
                this.TaskId = syncTask.Id;
                State = ModifyState.Unchanged;
            }
            else
            {
                throw new System.ArgumentException("DTO 的类型错误！");
            }
        }
        public CloudFile(LocalFile localFile, SyncTask syncTask)
        {
            // Path.Combine uses the platform separator, and it returns SyncPath alone if SyncPath
            // is rooted.
            string path = Path.Combine(syncTask.CloudPath, localFile.SyncPath);
            this.Id = IdGenerator.Next();
            // Size, hashes, version and time start zeroed or empty, and State is None, because
            // nothing on the cloud side is known yet.
            this.fileId = 0;//本地文件转换云端文件使用
            this.type = syncTask.CloudFileType;
            this.name = localFile.FileName;
            this.path = path;
            this.size = 0;
            this.md5 = string.Empty;
            this.qmd5 = string.Empty;
            this.version = 0;
            this.lastModified = 0;
            this.SyncPath = localFile.SyncPath;
            this.TaskId = localFile.TaskId;
            State = ModifyState.None;
        }

        /// <summary>
        /// 云端文件Id
        /// </summary>
        public long fileId { get; set; }

        /// <summary>
        /// 文件 MD5
        /// </summary>
        public string md5 { get; set; }

        /// <summary>
        /// 文件 QMD5
        /// </summary>
        public string qmd5 { get; set; }

        #region 本地数据库

        /// <summary>
        /// Opened from TaskId on the first Save or Delete, then reused by this instance.
        /// </summary>
        private ILiteCollection<CloudFile> cloudFileCol;
        private void GetLocalDB()
        {
            if (cloudFileCol == null)
            {
                LiteDatabase db = MyCache.GetLocalDB(TaskId);
                cloudFileCol = db.GetCollection<CloudFile>();
            }
        }

        public void Save()
        {
            GetLocalDB();
            // Looks the record up by SyncPath, not by Id. A stored record with this path but a
            // different Id is deleted and this one inserted in its place.
            CloudFile cloudFileInCache = cloudFileCol.FindOne(x => x.SyncPath == this.SyncPath);
            if (cloudFileInCache == null)
            {
                cloudFileCol.Insert(this);
                return;//Upsert（add or update）插入一个新对象或者重写一个以前附加的状态
            }

            if (cloudFileInCache.Id == this.Id)
            {
                cloudFileCol.Update(this);
            }
            else
            {
                cloudFileCol.Delete(cloudFileInCache.Id);
                cloudFileCol.Insert(this);
            }
        }
        public void Delete()
        {
            GetLocalDB();
            // Removes every stored record with this SyncPath, whatever its Id.
            cloudFileCol.DeleteMany(x => x.SyncPath == this.SyncPath);
        }
        #endregion

        public string ToJson()
        {
            // Indented Json.NET output of the public properties; the private collection field is
            // not included.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
