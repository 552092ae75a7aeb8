using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// Removes local files and folders through the recycle bin, so that they can be restored.
    /// </summary>
    public static class FileHelper
    {
        public static void MoveToRecycleBin(FileInfo file)
        {
            FileSystem.DeleteFile(file.FullName, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
        }

        public static void MoveToRecycleBin(DirectoryInfo dir)
        {
            FileSystem.DeleteDirectory(dir.FullName, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
        }
    }
}
