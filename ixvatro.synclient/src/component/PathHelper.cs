using System;
using System.IO;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// A sync path is relative to the sync root, separated by Path.DirectorySeparatorChar, with no
    /// leading separator. A folder's ends with the separator and a file's does not, so
    /// StartsWith(folder.SyncPath) means "under that folder".
    /// </summary>
    public static class PathHelper
    {
        private static readonly char Separator = Path.DirectorySeparatorChar;

        public static string GetLocalFolderSyncPath(string localRoot, string fullName)
        {
            return GetLocalFileSyncPath(localRoot, fullName) + Separator;
        }

        public static string GetLocalFileSyncPath(string localRoot, string fullName)
        {
            string root = Path.GetFullPath(localRoot).TrimEnd(Separator);
            return Path.GetFullPath(fullName).Substring(root.Length).Trim(Separator);
        }

        public static string GetCloudFolderSyncPath(string cloudRoot, string cloudPath)
        {
            string syncPath = GetCloudFileSyncPath(cloudRoot, cloudPath);
            return syncPath.Length == 0 ? syncPath : syncPath + Separator;
        }

        /// <summary>
        /// Cloud paths are separated by '/'; a path not under cloudRoot gives "".
        /// </summary>
        public static string GetCloudFileSyncPath(string cloudRoot, string cloudPath)
        {
            string root = cloudRoot.TrimEnd('/') + "/";
            if (cloudPath == null || !cloudPath.StartsWith(root, StringComparison.Ordinal))
            {
                return string.Empty;
            }
            return cloudPath.Substring(root.Length).Trim('/').Replace('/', Separator);
        }

        /// <summary>
        /// The parent folder's sync path, "" at the top.
        /// </summary>
        public static string GetParentSyncPath(string syncPath)
        {
            string path = syncPath.TrimEnd(Separator);
            int index = path.LastIndexOf(Separator);
            return index < 0 ? string.Empty : path.Substring(0, index + 1);
        }
    }
}
