/*
 * Chooses the command object that carries out a sync item, based on the item's CmdType. The item
 * and its task are passed to that command's constructor. Every call returns a new instance, and no
 * call returns null, because any unlisted type falls through to NoChangeCommand.
 */
namespace ixvatro.synclient.component
{
    /// <summary>
    /// command factroy , used to create instance of commadn
    /// </summary>
    public class CommandFactory
    {
        /// <summary>
        /// Build command by commandType
        /// </summary>
        public static ISyncCommand Build(SyncItem syncData,SyncTask task)
        {
            // The case labels use the enum member names exactly as declared, including
            // DownlaodFile.
            switch (syncData.CmdType)
            {
                case CommandType.UploadFile:
                    return new UploadFileCommand(syncData, task);
                case CommandType.DownlaodFile:
                    return new DownloadFileCommand(syncData, task);
                case CommandType.CreateCloudFolder:
                    return new CreateCloudFolderCommand(syncData, task);
                case CommandType.DeleteCloudFolder:
                    return new DeleteCloudFolderCommand(syncData, task);
                case CommandType.DeleteCloudFile:
                    return new DeleteCloudFileCommand(syncData, task);
                case CommandType.CreateLocalFolder:
                    return new CreateLocalFolderCommand(syncData, task);
                case CommandType.DeleteLocalFolder:
                    return new DeleteLocalFolderCommand(syncData, task);
                case CommandType.DeleteLocalFile:
                    return new DeleteLocalFileCommand(syncData, task);
                // Item types that need no action on either side end up here.
                default:
                    return new NoChangeCommand(syncData, task);
            }
        }
    }
}
