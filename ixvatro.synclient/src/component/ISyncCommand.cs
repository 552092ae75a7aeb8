namespace ixvatro.synclient.component
{
    /// <summary>
    /// 同步命令
    /// </summary>
    public interface ISyncCommand
    {
        /// <summary>
        /// UploadFileCommand catches every exception here and reports the outcome through
        /// SyncData.Stage and Message.
        /// </summary>
        void Execute();
    }
}
