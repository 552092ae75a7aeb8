/*
 * Client calls for the file storage server: listing folders, creating folders and files, deleting,
 * downloading whole files or byte ranges, and uploading. JSON calls wrap their parameter in a POST
 * envelope through RequestBuilder and go through ServiceBase.Execute<T>. That method adds the
 * cached token cookie, unwraps the server's status envelope and throws RestException on a non-OK
 * code. Upload calls take a caller-chosen uploadId and send either a JSON parameter or raw bytes
 * with metadata in headers. The download methods skip the envelope and read raw bytes with
 * RestSharp's DownloadData.
 */
using Newtonsoft.Json;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.model.param;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ixvatro.client.domain.service
{
    /// <summary>
    /// Inherits the execute helpers, the token retry and Logon from ServiceBase. It keeps no fields
    /// of its own, and each call makes a fresh RestClient.
    /// </summary>
    public class PelrafenService : ServiceBase
    {
        #region Api路径
        /// <summary>
        /// Relative paths resolved against DomainCache.BaseUrl. GetSubEntity and GetFileInfo have
        /// {0} and {1} slots that string.Format fills with a file id and a type, and both fix
        /// lang=zh in the query.
        /// </summary>
        private class FileServiceUrl
        {
            public static readonly string GetSubFiles = "/os/java/sc/files";
            public static readonly string GetAllSubFiles = "/os/java/sc/subfiles";
            public static readonly string CreateFolderName = "/os/java/sc/create/folder/name";
            public static readonly string CreateFolderPath = "/os/java/sc/create/folder/path";
            public static readonly string GetFileInfo = "/os/java/sc/file?fileid={0}&type={1}&lang=zh";
            public static readonly string CreateFolder = "/os/java/sc/folders";
            public static readonly string BatchCreateFolder = "/os/java/sc/folders";
            /// <summary>
            /// Same path as CreateFolder: GetSubFolder reaches it with a GET and a query string,
            /// and CreateFolder reaches it with a POST body.
            /// </summary>
            public static readonly string GetSubEntity = "/os/java/sc/folders?fileid={0}&type={1}&lang=zh";
            public static readonly string InsertFile = "/os/java/sc/insert/file";
            public static readonly string RemoveFile = "/os/java/sc/remove/files";
            public static readonly string UploadCheck = "/upload/check";
            public static readonly string QuickCheck = "/quick/check";
            public static readonly string UploadSingle = "/upload/single2";
            public static readonly string UploadSection = "/upload/section2";
            public static readonly string UploadComplete = "/upload/complete";
            public static readonly string UploadAbort = "/upload/abort";
            public static readonly string NewEmptyFile = "/upload/newemptyfile";
            public static readonly string GetUnsupportType = "unsupporttype";
            public static readonly string DownloadCheck = "/download/check";
        }

        private class UserUrl
        {
            public static readonly string Login = "/os/login";
            public static readonly string Relogon = "/os/java/pub/user/relogon";
            public static readonly string Resignin = "/os/java/pub/user/resignin";
            public static readonly string ModulesStatus = "/os/java/pub/modulestatus";
            public static readonly string Validation = "/os/java/pub/validation?key={key}&type={type}&code={code}";
            public static readonly string GetUserInfo = "/os/java/sc/user/getUserInfo";
            public static readonly string Register = "/os/java/pub/ent/register";
            public static readonly string GetCurrentUserInfo = "/os/java/sc/user/current";
            public static readonly string GetEnterpriseInfo = "/os/java/sc/entinfo";
        }
        #endregion

        /// <summary>
        /// 获取sharedisk下的subfolder
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        public FolderListDto GetSubFolder(long folderId, string fileType = "sharedisk")
        {
            // GET with the folder id and type in the query. Because the result is unwrapped by
            // Execute<T>, a non-OK server code throws RestException instead of returning null.
            var requestUrl = string.Format(FileServiceUrl.GetSubEntity, folderId, fileType);
            // DomainConst.Timeout, one minute in milliseconds, as in the other calls of this class.
            return Execute<FolderListDto>(RequestBuilder.GetRequest(requestUrl), DomainConst.Timeout);
        }

        public FileNewDTO GetFileInfo(long fileId, string fileType)
        {
            // For example, fileId 42 and type "sharedisk" give
            // "/os/java/sc/file?fileid=42&type=sharedisk&lang=zh".
            string requestUrl = string.Format(FileServiceUrl.GetFileInfo, fileId.ToString(), fileType);
            return Execute<FileNewDTO>(RequestBuilder.GetRequest(requestUrl), DomainConst.Timeout);
        }

        /// <summary>
        /// FetchSubEntity
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        public FolderListDto FetchSubEntity(long folderId, string fileType = "sharedisk")
        {
            // Mode is fixed to "All". Unlike GetSubFolder, this query goes as a POST envelope to
            // the files endpoint rather than a GET.
            var param = new FileQueryParam
            {
                FolderId = folderId,
                Type = fileType,
                Mode = "All"
            };
            // Each JSON call here logs its parameter at debug level, and RequestBuilder then logs
            // the full envelope again.
            logger.Debug("FetchSubEntity Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.GetSubFiles, param);
            return Execute<FolderListDto>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// 获取文件夹下所有的 file and folder, 按照开始标记 sort id 递增排序，并基于这个分页
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="isFolder"></param>
        /// <param name="pageSize"></param>
        /// <param name="startFileId"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public List<FileNewDTO> FetchAllSubEntity(long folderId, bool isFolder, int pageSize, long startFileId, string fileType)
        {
            // Paged listing: Max carries the page size and StartFileId the starting mark, and
            // Permission is fixed to "Sync". Because the serializer drops default values,
            // startFileId 0 and isFolder false are left out of the body rather than sent.
            var param = new SubFilesParam()
            {
                FolderId = folderId,
                Type = fileType,
                IsFolder = isFolder,
                Max = pageSize,
                Permission = "Sync",
                StartFileId = startFileId
            };
            logger.Debug("FetchAllSubEntity Params:  " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.GetAllSubFiles, param);
            // Data in the envelope is deserialized straight into a List<FileNewDTO>, one entry per
            // returned file or folder.
            return Execute<List<FileNewDTO>>(request, DomainConst.Timeout);
        }


        /// <summary>
        /// CreateFolder
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="folderName"></param>
        /// <param name="fileType"></param>
        /// <param name="ignoreSame"></param>
        /// <param name="autoRename"></param>
        /// <returns></returns>
        public FolderDTO CreateFolder(long parentId, string folderName, string fileType = "sharedisk", bool ignoreSame = true, bool autoRename = false)
        {
            // ParentId is sent as a string here, while other calls send folder ids as longs.
            // ignoreSame defaults to true and autoRename to false, and both are passed through
            // without checks here.
            CreateFolderParam param = new CreateFolderParam
            {
                ParentId = parentId.ToString(),
                Name = folderName,
                Type = fileType,
                IgnoreSame = ignoreSame,
                AutoRename = autoRename
            };
            logger.Debug("CreateFolder Params:  " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.CreateFolder, param);
            return Execute<FolderDTO>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// 根据多个文件夹名称创建文件夹
        /// 一次最多创建 1000 个，这里调用时已保证不超过500
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="folderNames"></param>
        /// <param name="fileType"></param>
        /// <param name="ignoreSame"></param>
        /// <param name="autoRename"></param>
        /// <returns></returns>
        public FolderListDto CreateMultiFolderByName(long parentId, List<string> folderNames, string fileType = "sharedisk", bool ignoreSame = true, bool autoRename = false)
        {
            // The whole list goes in one request. This method neither splits it nor checks its
            // length, so the caller must keep within the limit in the summary.
            CreateMultiFolderNameParam param = new CreateMultiFolderNameParam
            {
                parentId = parentId.ToString(),
                folderNames = folderNames,
                Type = fileType,
                ignoreSame = ignoreSame,
                autoRename = autoRename
            };
            logger.Debug("CreateMultiFolderByName Params:  " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.CreateFolderName, param);
            return Execute<FolderListDto>(request, DomainConst.Timeout);
        }
        /// <summary>
        /// 通过路径名创建多个文件夹( 支持子路径, 一次最多创建 1000 个,断点续传时需要分批调用)
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="pathName"></param>
        /// <param name="fileType"></param>
        /// <param name="ignoreSame"></param>
        /// <param name="autoRename"></param>
        /// <returns></returns>
        public FolderListDto CreateMultiFolderByPath(long parentId, string pathName, string fileType = "sharedisk", bool ignoreSame = true, bool autoRename = false)
        {
            // Backslashes become forward slashes, so "a\\b\\c" is sent as "a/b/c". The single path
            // is still wrapped in a list because the parameter type takes Paths.
            pathName = pathName.Replace("\\", "/");
            List<string> path = new List<string>();
            path.Add(pathName);

            CreateMultiFolderPathParam param = new CreateMultiFolderPathParam
            {
                ParentId = parentId.ToString(),
                Paths = path,
                Type = fileType,
                IgnoreSame = ignoreSame,
                AutoRename = autoRename
            };
            logger.Debug("CreateMultiFolderByPath Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.CreateFolderPath, param);
            return Execute<FolderListDto>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// InsertFile
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="filename"></param>
        /// <param name="groupName"></param>
        /// <param name="fdfsFileName"></param>
        /// <param name="fileSize"></param>
        /// <param name="md5"></param>
        /// <param name="qmd5"></param>
        /// <param name="ignoreSame"></param>
        /// <param name="autoRename"></param>
        /// <param name="repaire"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public FileNewDTO InsertFile(long folderId, string filename, string groupName, string fdfsFileName, long fileSize, string md5, string qmd5, bool ignoreSame = false, bool autoRename = true, bool repaire = false, string fileType = "sharedisk")
        {
            // No file bytes are sent. The content is named only through Fast, built from the group
            // name, stored file name, size, MD5 and QMD5. repaire is passed through unchanged as
            // Repaire.
            var param = new InsertFileParam
            {
                FolderId = folderId,
                Name = filename,
                Type = fileType,
                Repaire = repaire,
                IgnoreSame = ignoreSame,
                AutoRename = autoRename,
                Fast = new FdfsFileInfo { Group = groupName, Name = fdfsFileName, Size = fileSize, MD5 = md5, QMD5 = qmd5 }
            };
            logger.Debug("InsertFile Params:  " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.InsertFile, param);
            return Execute<FileNewDTO>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// DeleteFile
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="version"></param>
        /// <param name="fileType"></param>
        public void DeleteFolder(long folderId, long version, string fileType)
        {
            // Folders are removed through the same endpoint as files, so removal rules are kept in
            // DeleteFile only; a refused delete throws with the server's code.
            var response = DeleteFile(folderId, version, fileType);
            if (!response.Contains(DomainConst.OK))
            {
                // The body is parsed again as BaseDTO<object> only to take its StatusCode as the
                // exception's Code.
                throw new RestException("删除文件夹失败，" + response, JsonConvert.DeserializeObject<BaseDTO<object>>(response).StatusCode, null);
            }
        }
        /// <summary>
        /// Uses the raw Execute, so a refused delete does not throw; the body text is returned and
        /// callers test it for DomainConst.OK. The request removes one entry, given its id and
        /// version.
        /// </summary>
        public string DeleteFile(long fileId, long version, string fileType)
        {
            // Files is a list but gets a single entry pairing the id with its version.
            var param = new RemoveFileParam { Type = fileType, Files = new List<FileIdParam>() };
            param.Files.Add(new FileIdParam(fileId, version));
            logger.Debug("DeleteFile Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.RemoveFile, param);
            var response = Execute(request);
            // Success means the OK code appears anywhere in the body text, not a parsed status
            // field. Both outcomes are logged at info level.
            if (response.Contains(DomainConst.OK))
            {
                logger.Info(string.Format("删除文件或者文件夹成功，fileId: {0}, fileType: {1}", fileId, fileType));
            }
            else
            {
                logger.Info("删除文件或者文件夹失败，" + response);
            }
            return response;
        }

        /// <summary>
        /// DownloadCheck
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="fileType"></param>
        public DownloadDTO DownloadCheck(long fileId, string fileType)
        {
            // Permission is fixed to "Download", and the server's answer comes back as a
            // DownloadDTO through Execute<T>.
            var param = new DownloadCheckParam
            {
                FileId = fileId,
                Type = fileType,
                Permission = "Download"
            };
            logger.Debug("DownloadCheck Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.DownloadCheck, param);
            return Execute<DownloadDTO>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// DownloadFile
        /// </summary>
        /// <param name="url"></param>
        /// <param name="localFilePath"></param>
        public void DownloadFile(string url, string localFilePath)
        {
            // Bypasses Execute, so the token cookie is added here by hand and no status envelope
            // is checked.
            var client = GetRestClient();
            var request = RequestBuilder.GetRequest(url);
            if (DomainCache.LogonDTO != null)
            {
                request.AddCookie(DomainConst.UserTokenKey, DomainCache.LogonDTO.UT);
            }
            // DownloadData returns the whole body as one array held in memory. File.WriteAllBytes
            // then writes it to localFilePath, replacing any file already there.
            var downloadFileBytes = client.DownloadData(request);
            File.WriteAllBytes(localFilePath, downloadFileBytes);
        }

        /// <summary>
        /// DownloadBlock
        /// </summary>
        /// <param name="url"></param>
        /// <param name="fileSize"></param>
        /// <param name="startPoint"></param>
        /// <param name="blockSize"></param>
        /// <returns></returns>
        public byte[] DownloadBlock(string url, long fileSize, long startPoint, long blockSize)
        {
            // Returns one byte range of a file as raw bytes, with the same hand-added token cookie
            // as DownloadFile and no envelope or status check.
            var client = GetRestClient();
            var request = RequestBuilder.GetRequest(url);
            if (DomainCache.LogonDTO != null)
            {
                request.AddCookie(DomainConst.UserTokenKey, DomainCache.LogonDTO.UT);
            }
            logger.Debug($"fileSize: {fileSize}, startPoint: {startPoint}, blockSize: {blockSize}");
            // The range end is inclusive and clamped to the last byte. For example, fileSize 1000,
            // startPoint 900 and blockSize 200 give 1099, which is not below 1000, so the header
            // becomes "bytes=900-999".
            var range = startPoint + blockSize - 1;
            if (range < fileSize)
            {
                // In the unclamped case, fileSize 1000, startPoint 0 and blockSize 200 give range
                // 199. That is below 1000, so the header is "bytes=0-199", which is 200 bytes.
                request.AddHeader(DomainConst.RangeKey, string.Format("bytes={0}-{1}", startPoint, range));
            }
            else
            {
                request.AddHeader(DomainConst.RangeKey, string.Format("bytes={0}-{1}", startPoint, fileSize - 1));
            }
            return client.DownloadData(request);
        }

        /// <summary>
        /// 新建空文件
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="filename"></param>
        /// <param name="fileType"></param>
        /// <param name="autoRename"></param>
        /// <param name="ignoreSame"></param>
        /// <returns></returns>
        public FileNewDTO AddEmptyFile(long folderId, string filename, string fileType, DateTime lastModified, bool autoRename = false, bool ignoreSame = false)
        {
            // Creates a file from metadata alone. Unlike InsertFile, no Fast storage info is set,
            // and LastModified is written in the serializer's UTC format. autoRename and
            // ignoreSame both default to false.
            var param = new InsertFileParam
            {
                FolderId = folderId,
                Type = fileType,
                Name = filename,
                LastModified = lastModified,
                AutoRename = autoRename,
                IgnoreSame = ignoreSame
            };
            logger.Debug("AddEmptyFile Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.NewEmptyFile, param);
            return Execute<FileNewDTO>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// 快速校验 
        /// 上传分两步：
        /// 1、尝试快速上传，即本地文件是否能匹配到sharedisk上某块文件的大小和qmd5，如果能请求成功，不能的话继续进行下一步；
        /// 2、若不能匹配到，调用/upload/check进行请求，此时请求无智能校验，后台要做的就是创建一个UploadId，然后开启线程做上传工作即可，该请求返回成功以后再往下走；
        /// </summary>
        public FileNewDTO UploadCheck(string uploadId, long folderId, string fileType, string filename, long fileSize, DateTime lastModified, string fileMd5, string uploadType, bool ignoreSame = true, bool autoRename = false)
        {
            // Unlike QuickCheck, this carries the full MD5, LastModified and uploadType but no
            // QMD5. uploadType is passed through untouched.
            var param = new UploadCheckParam
            {
                UploadId = uploadId, //唯一标识
                Type = fileType,
                FolderId = folderId,
                Name = filename,
                Size = fileSize,
                LastModified = lastModified,
                MD5 = fileMd5,
                UploadType = uploadType,
                IgnoreSame = ignoreSame,
                AutoRename = autoRename
            };
            logger.Debug("UploadCheck Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.UploadCheck, param);
            return Execute<FileNewDTO>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// Sends size and QMD5 rather than the full MD5, and returns a SectionUploadDTO (the type
        /// UploadSection returns) rather than a FileNewDTO. autoRename comes before ignoreSame in
        /// this signature, the reverse of UploadCheck, so positional callers must mind the order.
        /// </summary>
        public SectionUploadDTO QuickCheck(string uploadId, long folderId, string fileType, string filename, long fileSize, string qmd5, bool autoRename = false, bool ignoreSame = true)
        {
            var param = new UploadCheckParam
            {
                UploadId = uploadId,
                FolderId = folderId,
                Type = fileType,
                Name = filename,
                Size = fileSize,
                QMD5 = qmd5,
                AutoRename = autoRename,
                IgnoreSame = ignoreSame
            };
            logger.Debug("QuickCheck Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.QuickCheck, param);
            return Execute<SectionUploadDTO>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// 处理不超过30M的小文件
        /// </summary>
        public FileNewDTO UploadSingle(string uploadId, long folderId, string filename, long fileSize, DateTime lastModified, string fileMD5, byte[] fileContent, string fileType = "sharedisk", bool ignoreSame = false, bool autoRename = false)
        {
            //创建一个 POST 请求对象
            var request = new RestRequest(FileServiceUrl.UploadSingle, Method.POST);
            // All metadata goes in X-Pelrafen headers, because the body carries only the raw file
            // bytes. The token cookie is added later, in Execute<T>.
            request.AddHeader("X-Pelrafen-UploadId", uploadId);
            request.AddHeader("X-Pelrafen-FolderId", folderId.ToString());
            request.AddHeader("X-Pelrafen-Type", fileType);
            // The name is sent as Base64 of its UTF-8 bytes so that non-ASCII names survive as
            // header text. For example, "a.txt" is sent as "YS50eHQ=".
            request.AddHeader("X-Pelrafen-Name", Convert.ToBase64String(Encoding.UTF8.GetBytes(filename)));
            request.AddHeader("X-Pelrafen-Size", fileSize.ToString());
            // Uses the same date pattern that PelrafenSerializer uses for JSON dates.
            request.AddHeader("X-Pelrafen-LastModified", lastModified.ToString(DateFormatString));
            request.AddHeader("X-Pelrafen-Md5", fileMD5);
            // bool.ToString yields "True" or "False", with a capital first letter.
            request.AddHeader("X-Pelrafen-IgnoreSame", ignoreSame.ToString());
            request.AddHeader("X-Pelrafen-AutoRename", autoRename.ToString());
            // The bytes form the entire raw body, typed application/octet-stream, rather than a
            // multipart form field.
            request.AddParameter("file", fileContent, "application/octet-stream", ParameterType.RequestBody);
            return Execute<FileNewDTO>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// UploadSection
        /// </summary>
        /// <param name="uploadId"></param>
        /// <param name="startPosition"></param>
        /// <param name="blockSize"></param>
        /// <param name="blockMd5"></param>
        /// <param name="size"></param>
        /// <param name="sectionContent"></param>
        /// <returns></returns>
        public SectionUploadDTO UploadSection(string uploadId, long startPosition, int blockSize, string blockMd5, long size, byte[] sectionContent)
        {
            // Same header scheme as UploadSingle, but for one block: StartPosition is the block's
            // byte offset, and BlockSize and BlockMd5 describe sectionContent. blockSize is an int
            // while offsets and size are longs.
            var request = new RestRequest(FileServiceUrl.UploadSection, Method.POST);
            request.AddHeader("X-Pelrafen-UploadId", uploadId);
            request.AddHeader("X-Pelrafen-StartPosition", startPosition.ToString());
            request.AddHeader("X-Pelrafen-BlockSize", blockSize.ToString());
            request.AddHeader("X-Pelrafen-BlockMd5", blockMd5);
            request.AddHeader("X-Pelrafen-Size", size.ToString());
            request.AddParameter("file", sectionContent, "application/octet-stream", ParameterType.RequestBody);
            return Execute<SectionUploadDTO>(request, DomainConst.Timeout);
        }

        /// <summary>
        /// 确认上传文件完成
        /// </summary>
        /// <param name="uploadId"></param>
        /// <param name="folderId"></param>
        /// <param name="filename"></param>
        /// <param name="fileSize"></param>
        /// <param name="lastModified"></param>
        /// <param name="fileMD5"></param>
        /// <param name="fileQMD5"></param>
        /// <param name="ignoreSame"></param>
        /// <param name="autoRename"></param>
        public FileNewDTO UploadComplete(string uploadId, long folderId, string filename, long fileSize, DateTime lastModified, string fileMD5, string fileQMD5, string fileType = "sharedisk", bool ignoreSame = false, bool autoRename = false)
        {
            // Sends both MD5 and QMD5 with the final metadata. fileType is an optional parameter
            // after the hashes here, whereas UploadCheck takes it third, so the two signatures do
            // not line up positionally.
            var param = new UploadCompleteParam
            {
                UploadId = uploadId,
                FolderId = folderId,
                Type = fileType,
                Name = filename,
                Size = fileSize,
                LastModified = lastModified,
                MD5 = fileMD5,
                QMD5 = fileQMD5,
                AutoRename = autoRename,
                IgnoreSame = ignoreSame
            };
            logger.Debug("UploadComplete Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(FileServiceUrl.UploadComplete, param);
            return Execute<FileNewDTO>(request, DomainConst.Timeout);
        }


        public SimpleEntDTO GetEnterpriseInfo()
        {
            // Only ClientTime is set here; members left at their default values are omitted by the
            // serializer.
            var param = new parameter.LogonParam();
            param.ClientTime = DateTime.Now;
            // A GET request cannot carry a body, so the parameter goes in a POST envelope.
            var request = RequestBuilder.PostRequest(UserUrl.GetEnterpriseInfo, param);
            return Execute<SimpleEntDTO>(request, DomainConst.Timeout);
        }

        public UserNewDTO GetCurrentUserInfo()
        {
            // Plain GET with no parameters, so the user is identified only by the token cookie
            // added during execution.
            var request = RequestBuilder.GetRequest(UserUrl.GetCurrentUserInfo);
            return Execute<UserNewDTO>(request, DomainConst.Timeout);
        }
    }
}
