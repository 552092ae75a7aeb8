/*
 * Builds the change picture for one sync task. ScanLocalFile and ScanCloudFile load the records
 * cached in the task's LiteDB database and then walk either the disk tree or the paged cloud
 * listing. They tag each entry Unchanged, Modified, Added or Deleted by matching on SyncPath, and
 * their Async forms run them on the thread pool. Summary then works on SubSyncItems: it links
 * children to parents, marks the ancestors of changes, drops unchanged items, rolls up folder
 * sizes and spreads folder conflicts. SaveSubSyncItems writes the result to the database. TaskInfo
 * and ShowMessage must both be set before any of these run.
 */
using LiteDB;
using NLog;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ixvatro.synclient.component
{
    public abstract class BaseTask : IAnalyzer
    {
        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();

        protected static readonly int ShowPercent = 500;

        /// <summary>
        /// IAnalyzer接口功能的对外访问点
        /// </summary>
        public abstract Task AnalysisAsync(Action<string> showMSG);

        /// <summary>
        /// Supplies the local root, the cloud path and folder id, the file type, the cancellation
        /// token and the task MyCache opens the database for. Every scan reads it, so it must be
        /// set first.
        /// </summary>
        public SyncTask TaskInfo { get; set; }

        /// <summary>
        /// Every scan and Summary step invokes this without a null check, so it must be assigned
        /// before they are called, or a NullReferenceException follows.
        /// </summary>
        protected Action<string> ShowMessage;

        /// <summary>
        /// Each instance creates its own service, and only the paged cloud listings call it.
        /// </summary>
        protected PelrafenService svc = new PelrafenService();

        /// <summary>
        /// 子同步对象(中间数据)
        /// </summary>
        public List<SyncItem> SubSyncItems { get; set; } = new List<SyncItem>();

        #region  获取本地同步文件
        /// <summary>
        /// A file counts as Unchanged only when both its length and its last-write time, converted
        /// by UnixTimestamp.ToTimestamp, equal the cached values. Any difference stores the new
        /// size and time and sets MD5 and QMD5 to empty strings. Content is never read, so a change
        /// that keeps the same size and time is not detected.
        /// </summary>
        private void CompareLocalFile(LocalFile localFile, FileInfo fileInfo)
        {
            //判断文件是否被修改
            if (localFile.Size == fileInfo.Length && localFile.LastWriteTime == UnixTimestamp.ToTimestamp(fileInfo.LastWriteTime))
            {
                localFile.State = ModifyState.Unchanged;
                return;
            }
            localFile.State = ModifyState.Modified;
            localFile.Size = fileInfo.Length;
            localFile.LastWriteTime = UnixTimestamp.ToTimestamp(fileInfo.LastWriteTime);
            localFile.MD5 = "";
            localFile.QMD5 = "";
        }
        /// <summary>
        /// Returns the pair (folders, files), each keyed by SyncPath. Both halves use the same
        /// diff: cached records go into a buffer dictionary, and each entry found on disk is taken
        /// out of it. Whatever is left was not found and is returned marked Deleted. The root
        /// folder itself never appears in the folder result.
        /// </summary>
        public Tuple<Dictionary<string, LocalFolder>, Dictionary<string, LocalFile>> ScanLocalFile()
        {
            // Matches the literal text .localdb anywhere in a folder's full path, not only in its
            // name. A matching folder is neither recorded nor descended into.
            Regex IgnoreLocalDB = new Regex("\\.localdb");
            DirectoryInfo localDir = new DirectoryInfo(TaskInfo.LocalPath);
            LiteDatabase db = MyCache.GetLocalDB(TaskInfo);
            #region 扫描本地目录
            string folderMsg = "扫描本地目录";
            ShowMessage($" {folderMsg} ...... ");
            // ToDictionary throws ArgumentException if the database holds two folder records with
            // the same SyncPath.
            Dictionary<string, LocalFolder> folderBufferDict = db.GetCollection<LocalFolder>().FindAll()
                                                                .ToDictionary(x => x.SyncPath);
            Dictionary<string, LocalFolder> syncFolders = new Dictionary<string, LocalFolder>(folderBufferDict.Count + 3);

            // Breadth-first walk from the root. localDirs keeps every accepted folder in visit
            // order for the file pass, so files are listed one directory at a time without a
            // recursive search.
            Queue<DirectoryInfo> queue = new Queue<DirectoryInfo>();
            queue.Enqueue(localDir);
            List<DirectoryInfo> localDirs = new List<DirectoryInfo>();
            int folderCount = 0;
            while (queue.Any())
            {
                DirectoryInfo parentDir = queue.Dequeue();
                foreach (DirectoryInfo dir in parentDir.GetDirectories())
                {
                    // System and hidden folders are skipped along with their whole subtrees,
                    // because they are never enqueued.
                    if ((dir.Attributes & FileAttributes.System) != FileAttributes.System
                        && (dir.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
                        && !IgnoreLocalDB.IsMatch(dir.FullName))
                    {
                        string syncPath = PathHelper.GetLocalFolderSyncPath(TaskInfo.LocalPath, dir.FullName);
                        // Cached folders have no size or time to compare, so being found is enough
                        // for Unchanged. Removing the key keeps the folder out of the Deleted
                        // sweep below.
                        if (folderBufferDict.TryGetValue(syncPath, out LocalFolder folder))
                        {
                            folder.State = ModifyState.Unchanged;
                            folderBufferDict.Remove(syncPath);
                        }
                        else
                        {
                            folder = new LocalFolder(dir, TaskInfo)
                            {
                                State = ModifyState.Added
                            };
                        }
                        syncFolders[folder.SyncPath] = folder;
                        queue.Enqueue(dir);
                        localDirs.Add(dir);
                    }
                }
                // folderCount counts folders taken from the queue, not folders found.
                ShowProgress(ref folderCount, folderMsg);
            }
            // A key left in the buffer means the folder was cached but not found this time. That
            // includes folders that are now hidden, marked System or inside a skipped folder. They
            // stay in the result as Deleted so the removals can be acted on.
            foreach (string syncPath in folderBufferDict.Keys)
            {
                LocalFolder folder = folderBufferDict[syncPath];
                folder.State = ModifyState.Deleted;
                syncFolders[folder.SyncPath] = folder;
            }
            // Dropping the reference lets the buffer be collected while the file pass runs.
            folderBufferDict = null;
            #endregion

            #region 扫描本地文件
            string fileMsg = "扫描本地文件";
            ShowMessage($" {fileMsg} ...... ");
            int fileCount = 0;
            // The same duplicate-key rule as for the folder cache applies to file records.
            Dictionary<string, LocalFile> fileBufferDict = db.GetCollection<LocalFile>().FindAll()
                                                                .ToDictionary(x => x.SyncPath);
            Dictionary<string, LocalFile> syncFiles = new Dictionary<string, LocalFile>(fileBufferDict.Count + 3);
            // Files directly in the root. Only this loop also skips names ending in .cache; the
            // subfolder loop below has no such check.
            foreach (FileInfo file in localDir.GetFiles())
            {
                // Files flagged System, Offline, Temporary or Hidden are left out, and any cached
                // record for them ends up Deleted.
                if ((file.Attributes & FileAttributes.System) != FileAttributes.System
                    && (file.Attributes & FileAttributes.Offline) != FileAttributes.Offline
                    && (file.Attributes & FileAttributes.Temporary) != FileAttributes.Temporary
                    && (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
                    && !file.Name.EndsWith(".cache"))
                {
                    string syncPath = PathHelper.GetLocalFileSyncPath(TaskInfo.LocalPath, file.FullName);
                    if (fileBufferDict.TryGetValue(syncPath, out LocalFile local))
                    {
                        // Sets Unchanged or Modified from the size and timestamp.
                        CompareLocalFile(local, file);
                        fileBufferDict.Remove(syncPath);
                    }
                    else
                    {
                        local = new LocalFile(file, TaskInfo)
                        {
                            State = ModifyState.Added
                        };
                    }
                    syncFiles[local.SyncPath] = local;
                    // Counts accepted files only. With the default step of 1000, the message shows
                    // 1% after 1000 files and 2% after 2000, and the count wraps after 100000
                    // files.
                    ShowProgress(ref fileCount, fileMsg);
                }
            }      
            // GetFiles is not recursive and each accepted folder appears once in localDirs, so
            // each file is visited once.
            foreach (DirectoryInfo dir in localDirs)
            {
                foreach (FileInfo file in dir.GetFiles())
                {
                    if ((file.Attributes & FileAttributes.System) != FileAttributes.System
                        && (file.Attributes & FileAttributes.Offline) != FileAttributes.Offline
                        && (file.Attributes & FileAttributes.Temporary) != FileAttributes.Temporary
                        && (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        string syncPath = PathHelper.GetLocalFileSyncPath(TaskInfo.LocalPath, file.FullName);
                        if (fileBufferDict.TryGetValue(syncPath, out LocalFile local))
                        {
                            CompareLocalFile(local, file);
                            fileBufferDict.Remove(syncPath);
                        }
                        else
                        {
                            local = new LocalFile(file, TaskInfo)
                            {
                                State = ModifyState.Added
                            };
                        }
                        syncFiles[local.SyncPath] = local;
                        ShowProgress(ref fileCount, fileMsg);
                    }
                }
            }
            localDirs = null;
            // Cached files that were not found on disk, or are now filtered out, are returned as
            // Deleted.
            foreach (string syncPath in fileBufferDict.Keys)
            {
                LocalFile local = fileBufferDict[syncPath];
                local.State = ModifyState.Deleted;
                syncFiles[local.SyncPath] = local;
            }
            fileBufferDict = null;
            #endregion
            return Tuple.Create(syncFolders, syncFiles);
        }
        /// <summary>
        /// Runs the scan on the thread pool. The token is checked once before starting;
        /// ScanLocalFile has no checks of its own, so a scan already under way runs to the end.
        /// </summary>
        public async Task<Tuple<Dictionary<string, LocalFolder>, Dictionary<string, LocalFile>>> ScanLocalFileAsync()
        {
            Tuple<Dictionary<string, LocalFolder>, Dictionary<string, LocalFile>> localFilesTuple = null;
            await Task.Run(() =>
            {
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                localFilesTuple = ScanLocalFile();
            });
            return localFilesTuple;
        }
        #endregion

        #region 获取云端文件
        /// <summary>
        /// Cloud entries are compared by size and md5 only. A new version or lastModified with the
        /// same size and md5 stays Unchanged and keeps the cached values. On a difference, size,
        /// md5, qmd5, version and lastModified are copied from the DTO, while name, path and fileId
        /// are not.
        /// </summary>
        private void CompareCloudFile(CloudFile cloudFile, FileNewDTO dto)
        {
            if (cloudFile.size == dto.size && cloudFile.md5 == dto.md5)
            {
                cloudFile.State = ModifyState.Unchanged;
                return;
            }
            cloudFile.State = ModifyState.Modified;
            cloudFile.size = dto.size;
            cloudFile.md5 = dto.md5;
            cloudFile.qmd5 = dto.qmd5;
            cloudFile.version = dto.version;
            cloudFile.lastModified = dto.lastModified;
        }
        /// <summary>
        /// Files are fetched first, then folders, each by keyset paging. Pages of 100 are requested
        /// after lastFileId, starting from 0, and after each full page the cursor moves to the
        /// fileId of its last entry. Example: 250 files arrive as pages of 100, 100 and 50, and the
        /// short third page ends the loop; with exactly 200 files the third request returns
        /// nothing. Cached records are diffed as in ScanLocalFile, and the token is checked before
        /// every page.
        /// </summary>
        public Tuple<Dictionary<string, CloudFolder>, Dictionary<string, CloudFile>> ScanCloudFile()
        {
            LiteDatabase db = MyCache.GetLocalDB(TaskInfo);
            #region 扫描云端文件
            Dictionary<string, CloudFile> fileBufferDict = db.GetCollection<CloudFile>().FindAll()
                                                                  .ToDictionary(x => x.SyncPath);
            Dictionary<string, CloudFile> cloudFileDict = new Dictionary<string, CloudFile>(fileBufferDict.Count + 3);
            string msg = "扫描云端文件";
            ShowMessage($" {msg} ...... ");
            int listCount = 100;
            long lastFileId = 0;
            int counter = 0;
            while (true)
            {
                // Throws OperationCanceledException out of the scan, so no partial result is
                // returned.
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                List<FileNewDTO> fileNewDTOList = svc.FetchAllSubEntity(TaskInfo.CloudFolderId, false, listCount, lastFileId, TaskInfo.CloudFileType);
                // An empty page ends the file listing before anything is processed.
                if (!fileNewDTOList.Any())
                {
                    break;
                }
                foreach (FileNewDTO dto in fileNewDTOList)
                {
                    string syncPath = PathHelper.GetCloudFileSyncPath(TaskInfo.CloudPath, dto.path);
                    if (fileBufferDict.TryGetValue(syncPath, out CloudFile cloudFile))
                    {
                        CompareCloudFile(cloudFile, dto);
                        fileBufferDict.Remove(syncPath);
                    }
                    else
                    {
                        cloudFile = new CloudFile(dto, TaskInfo)
                        {
                            State = ModifyState.Added
                        };
                    }
                    cloudFileDict[cloudFile.SyncPath] = cloudFile;
                }
                //List<FileNewDTO> fileNewDTOList 条数没有期望的100个，意给明已经拉取到底了
                if (fileNewDTOList.Count < listCount)
                {
                    break;
                }
                // Only full pages reach this point, so the entry at listCount - 1 exists; its
                // fileId becomes the cursor for the next request.
                lastFileId = fileNewDTOList[listCount - 1].fileId;
                // Reports the number of pages read, not a true percentage.
                ShowPageNo(ref counter, msg);
            }
            // Cached cloud files that were not listed this time become Deleted.
            foreach (string syncPath in fileBufferDict.Keys)
            {
                CloudFile cloudFile = fileBufferDict[syncPath];
                cloudFile.State = ModifyState.Deleted;
                cloudFileDict[cloudFile.SyncPath] = cloudFile;
            }
            #endregion

            #region 扫描云端目录
            Dictionary<string, CloudFolder> folderBufferDict = db.GetCollection<CloudFolder>().FindAll()
                                                                  .ToDictionary(x => x.SyncPath);
            Dictionary<string, CloudFolder> cloudFolderDict = new Dictionary<string, CloudFolder>(folderBufferDict.Count + 3);
            msg = "扫描云端目录";
            ShowMessage($" {msg} ...... ");
            // The counters and cursor are reset so the folder listing starts from the beginning.
            listCount = 100;
            lastFileId = 0;
            counter = 0;
            while (true)
            {
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                List<FileNewDTO> folderDTOList = svc.FetchAllSubEntity(TaskInfo.CloudFolderId, true, listCount, lastFileId, TaskInfo.CloudFileType);
                // Unlike the file loop, an empty page is not a separate exit here. It fails the
                // size check below, since 0 < 100, and the loop ends there.
                if (folderDTOList.Any())
                {
                    foreach (FileNewDTO dto in folderDTOList)
                    {
                        string syncPath = PathHelper.GetCloudFolderSyncPath(TaskInfo.CloudPath, dto.path);
                        if (folderBufferDict.TryGetValue(syncPath, out CloudFolder folder))
                        {
                            // A cached folder that is listed again is Unchanged whatever the DTO
                            // holds; no folder fields are compared.
                            folder.State = ModifyState.Unchanged;
                            folderBufferDict.Remove(syncPath);
                        }
                        else
                        {
                            folder = new CloudFolder(dto, TaskInfo);
                            folder.State = ModifyState.Added;
                        }
                        cloudFolderDict[folder.SyncPath] = folder;
                    }
                }
                //List<FileNewDTO> folderDTOList 条数没有期望的100个，意给明已经拉取到底了
                if (folderDTOList.Count < listCount)
                {
                    break;
                }
                lastFileId = folderDTOList[listCount - 1].fileId;
                ShowPageNo(ref counter, msg);
            }
            // Cached cloud folders that were not listed this time become Deleted.
            foreach (string syncPath in folderBufferDict.Keys)
            {
                CloudFolder folder = folderBufferDict[syncPath];
                folder.State = ModifyState.Deleted;
                cloudFolderDict[folder.SyncPath] = folder;
            }
            #endregion
            // Same (folders, files) order as ScanLocalFile, although files were scanned first.
            return Tuple.Create(cloudFolderDict, cloudFileDict);
        }
        /// <summary>
        /// Thread-pool wrapper. Unlike the local scan, cancellation is also checked between pages,
        /// and it surfaces from the await as OperationCanceledException.
        /// </summary>
        public async Task<Tuple<Dictionary<string, CloudFolder>, Dictionary<string, CloudFile>>> ScanCloudFileAsync()
        {
            Tuple<Dictionary<string, CloudFolder>, Dictionary<string, CloudFile>> cloudFilesTuple = null;
            await Task.Run(() =>
            {
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                cloudFilesTuple = ScanCloudFile();
            });
            return cloudFilesTuple;
        }
        #endregion

        /// <summary>
        /// 显示进度
        /// </summary>
        /// <param name="counter">计数器</param>
        /// <param name="message">进度信息</param>
        /// <param name="pageSize">多少次为边界</param>
        protected void ShowProgress(ref int counter, string message, int pageSize = 1000)
        {
            counter++;
            // Reports only on every pageSize-th call. Callers that divide a count under 99 by 99
            // pass 0, which turns reporting off and avoids a modulo by zero.
            if (pageSize > 0 && counter % pageSize == 0)
            {
                // Example: with pageSize 10, 990 calls give p = 99. Reaching 100 shows 100% and
                // restarts the count, so the figure cycles.
                int p = counter / pageSize;
                ShowMessage($" {message} {p}% ");
                if (p >= 100)
                {
                    counter = 0;
                }
            }
        }
        /// <summary>
        /// 显示当前页码
        /// </summary>
        /// <param name="pageNo"></param>
        /// <param name="msg"></param>
        private void ShowPageNo(ref int pageNo, string msg)
        {
            // Reports on every call, showing the page count with a percent sign. After the 100th
            // page the count goes back to 0.
            pageNo++;
            ShowMessage($" {msg} {pageNo}% ");
            if (pageNo >= 100)
            {
                pageNo = 0;
            }
        }

        /// <summary>
        /// Same folder paging as ScanCloudFile, but returns the raw DTOs with no cache lookup and
        /// no state tagging.
        /// </summary>
        private List<FileNewDTO> GetSubCloudFolders()
        {
            List<FileNewDTO> cloudFolders = new List<FileNewDTO>();
            string msg = "扫描云端目录";
            ShowMessage($" {msg} ...... ");
            int listCount = 100;
            long lastFileId = 0;
            int pageNo = 0;
            while (true)
            {
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                List<FileNewDTO> folderDTOList = svc.FetchAllSubEntity(TaskInfo.CloudFolderId, true, listCount, lastFileId, TaskInfo.CloudFileType);
                if (folderDTOList.Any())
                {
                    foreach (FileNewDTO dto in folderDTOList)
                    {
                        cloudFolders.Add(dto);
                    }
                }
                //List<FileNewDTO> folderDTOList 条数没有期望的100个，意给明已经拉取到底了
                if (folderDTOList.Count < listCount)
                {
                    break;
                }
                lastFileId = folderDTOList[listCount - 1].fileId;
                ShowPageNo(ref pageNo, msg);
            }
            return cloudFolders;
        }
        public async Task<List<FileNewDTO>> GetSubCloudFoldersAsync()
        {
            // The lambda overwrites this list. On cancellation or a failed request, the await
            // throws instead of returning it.
            List<FileNewDTO> cloudFolders = new List<FileNewDTO>();
            await Task.Run(() =>
            {
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                cloudFolders = GetSubCloudFolders();
            });
            return cloudFolders;
        }

        /// <summary>
        /// File counterpart of GetSubCloudFolders: the raw paged listing with no comparison.
        /// </summary>
        private List<FileNewDTO> GetSubCloudFiles()
        {
            List<FileNewDTO> cloudFiles = new List<FileNewDTO>();
            string msg = "扫描云端文件";
            ShowMessage($" {msg} ...... ");
            int listCount = 100;
            long lastFileId = 0;
            int pageNo = 0;
            while (true)
            {
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                List<FileNewDTO> fileNewDTOList = svc.FetchAllSubEntity(TaskInfo.CloudFolderId, false, listCount, lastFileId, TaskInfo.CloudFileType);
                if (fileNewDTOList.Any())
                {
                    foreach (FileNewDTO dto in fileNewDTOList)
                    {
                        cloudFiles.Add(dto);
                    }
                }
                //List<FileNewDTO> fileNewDTOList 条数没有期望的100个，意给明已经拉取到底了
                if (fileNewDTOList.Count < listCount)
                {
                    break;
                }
                lastFileId = fileNewDTOList[listCount - 1].fileId;
                ShowPageNo(ref pageNo, msg);
            }
            return cloudFiles;
        }
        public async Task<List<FileNewDTO>> GetSubCloudFilesAsync()
        {
            List<FileNewDTO> cloudFiles = new List<FileNewDTO>();
            await Task.Run(() =>
            {
                if (TaskInfo.CancelToken.IsCancellationRequested)
                {
                    TaskInfo.CancelToken.ThrowIfCancellationRequested();
                }
                cloudFiles = GetSubCloudFiles();
            });
            return cloudFiles;
        }

        /// <summary>
        /// The order matters. EstablishRelation runs first: it uses all items to link parents and
        /// add file sizes to their direct folders, then keeps only changed items. TotalFolderSize
        /// therefore rolls sizes up only through folders that survived, so a folder whose whole
        /// subtree is unchanged is dropped and its size is not added to its parent. ConflictCheck
        /// runs last, on the filtered list.
        /// </summary>
        public async Task Summary()
        {
            if (TaskInfo.CancelToken.IsCancellationRequested)
            {
                TaskInfo.CancelToken.ThrowIfCancellationRequested();
            }
            await EstablishRelation();
            await TotalFolderSize();
            await ConflictCheck();
        }
        /// <summary>
        /// Adds each folder's Size and CloudSize to its parent folder, but only when that parent is
        /// in the list.
        /// </summary>
        private async Task TotalFolderSize()
        {
            string msg = "计算目录大小";
            ShowMessage($" {msg} ...... ");
            await Task.Run(() =>
            {
                List<SyncItem> subFolders = SubSyncItems.Where(x => x.EntityType == EntityType.Folder).ToList();
                // With fewer than 99 folders this is 0, which turns progress off in ShowProgress.
                int showPercent = subFolders.Count / 99;
                int counter = 0;
                Dictionary<string, SyncItem> subFolderDict = subFolders.ToDictionary(x => x.SyncPath);
                // Deepest PathDepth first, so a folder has received all its children's sizes
                // before its own total is added to its parent, provided PathDepth grows with
                // nesting. Example: a depth-3 folder of size 5 under a depth-2 folder of size 3
                // makes the latter 8, and then 8 is added to the depth-1 folder.
                foreach (SyncItem subFolder in subFolders.OrderByDescending(x => x.PathDepth))
                {
                    string syncPath = PathHelper.GetParentSyncPath(subFolder.SyncPath);
                    if (subFolderDict.TryGetValue(syncPath, out SyncItem parentFolder))
                    {
                        parentFolder.Size += subFolder.Size;
                        parentFolder.CloudSize += subFolder.CloudSize;
                    }
                    ShowProgress(ref counter, msg, showPercent);
                }
            });
        }
        /// <summary>
        /// Marks as Conflict every item whose SyncPath starts with a conflicting folder's SyncPath,
        /// the folder itself included. The test is a plain string prefix, and the whole list is
        /// scanned once per conflicting folder.
        /// </summary>
        private async Task ConflictCheck()
        {
            string msg = "分析冲突文件";
            ShowMessage($" {msg} ...... ");
            await Task.Run(() =>
            {
                List<SyncItem> conflicts = SubSyncItems.Where(x => x.Stage == ExecStage.Conflict && x.EntityType == EntityType.Folder).ToList();
                int showPercent = conflicts.Count / 99;
                int counter = 0;
                foreach (SyncItem folder in conflicts)
                {
                    foreach (SyncItem item in SubSyncItems.Where(x => x.SyncPath.StartsWith(folder.SyncPath)))
                    {
                        item.Stage = ExecStage.Conflict;
                    }
                    ShowProgress(ref counter, msg, showPercent);
                }
            });
        }

        /// <summary>
        /// Any exception, including cancellation thrown by FindParentSyncItem, is logged and
        /// rethrown.
        /// </summary>
        private async Task EstablishRelation()
        {
            try
            {
                await Task.Run(() =>
                {
                    // Both collections are taken before the filter below, so unchanged files still
                    // add their sizes and unchanged folders can still act as parents.
                    List<SyncItem> allSyncFiles = SubSyncItems.Where(x => x.EntityType == EntityType.File).ToList();
                    // ToDictionary throws if two folder items share a SyncPath, and the catch
                    // below logs it.
                    Dictionary<string, SyncItem> folderSyncItems = SubSyncItems.Where(x => x.EntityType == EntityType.Folder).ToDictionary(x => x.SyncPath);

                    // Must run before FindFolderParent. Folders it turns into SubFileChanged then
                    // count as changed there, so their ancestors are marked too.
                    FindParentSyncItem(folderSyncItems, allSyncFiles);
                    FindFolderParent(folderSyncItems);
                    //只要有变化就提交(新增、修改、改名和移动)
                    SubSyncItems = SubSyncItems.Where(x => x.CmdType != CommandType.NoChange).ToList();
                });
            }
            catch (Exception e)
            {
                logger.Error(e, "建立同步对象之间的父子关系出错！");
                throw e;
            }
        }
        /// <summary>
        /// Links each file to its direct parent folder and adds the file's size and cloud size to
        /// it. Every file is counted, including NoChange ones, so folder sizes include unchanged
        /// content. A NoChange folder holding a changed file becomes SubFileChanged.
        /// </summary>
        private void FindParentSyncItem(Dictionary<string, SyncItem> allFolderDict, List<SyncItem> allSyncFiles)
        {
            string msg = "查找文件的父子关系";
            ShowMessage($" {msg} ...... ");
            int showPercent = allFolderDict.Count / 99;
            int counter = 0;
            foreach (SyncItem syncFile in allSyncFiles)
            {
                // Checked for each file. If it throws, SubSyncItems stays unfiltered, because the
                // exception leaves the lambda before the reassignment.
                TaskInfo.CancelToken.ThrowIfCancellationRequested();
                // An empty parent path means a top-level file, which gets no ParentId.
                string syncPath = PathHelper.GetParentSyncPath(syncFile.SyncPath);
                if (!string.IsNullOrEmpty(syncPath) && allFolderDict.TryGetValue(syncPath, out SyncItem syncFolder))
                {
                    syncFile.ParentId = syncFolder.Id;
                    syncFolder.Size += syncFile.Size;//merge文件大小
                    syncFolder.CloudSize += syncFile.CloudSize;
                    if (syncFolder.CmdType == CommandType.NoChange && syncFile.CmdType != CommandType.NoChange)
                    {
                        syncFolder.CmdType = CommandType.SubFileChanged;
                    }
                }
                ShowProgress(ref counter, msg, showPercent);
            }
        }
        /// <summary>
        /// Walks upward from each changed folder: the folder gets its parent's Id, a NoChange
        /// parent becomes SubFileChanged, and the parent is enqueued in turn. The walk stops at a
        /// folder whose parent path is empty or not among the items. With two changed siblings,
        /// their parent and every folder above it are processed twice. Folders with no changed
        /// descendant get no ParentId here.
        /// </summary>
        private void FindFolderParent(Dictionary<string, SyncItem> allFolderDict)
        {
            Dictionary<string, SyncItem> changedFolder = allFolderDict.Values.Where(x => x.CmdType != CommandType.NoChange).ToDictionary(x => x.SyncPath);
            string msg = "查找目录的父子关系";
            ShowMessage($" {msg} ...... ");
            int showPercent = allFolderDict.Count / 99;
            int counter = 0;
            Queue<SyncItem> queue = new Queue<SyncItem>(changedFolder.Values);
            while (queue.Any())
            {
                SyncItem child = queue.Dequeue();
                string syncPath = PathHelper.GetParentSyncPath(child.SyncPath);
                if (!string.IsNullOrEmpty(syncPath) && allFolderDict.TryGetValue(syncPath, out SyncItem parent))
                {
                    child.ParentId = parent.Id;
                    if (parent.CmdType == CommandType.NoChange)
                    {
                        parent.CmdType = CommandType.SubFileChanged;
                    }
                    queue.Enqueue(parent);
                }
                ShowProgress(ref counter, msg, showPercent);
            }
        }

        /// <summary>
        /// Inserts, rather than updates, every item in SubSyncItems in batches of 5000 on the
        /// thread pool, then commits the database.
        /// </summary>
        public async Task SaveSubSyncItems()
        {
            string msg = "正在保存分析结果";
            ShowMessage($" {msg} ...... ");
            await Task.Run(() =>
            {
                LiteDatabase db = MyCache.GetLocalDB(TaskInfo);
                db.GetCollection<SyncItem>()
                    .InsertBulk(SubSyncItems, 5000);
                db.Commit();
            });
        }
    }
}
