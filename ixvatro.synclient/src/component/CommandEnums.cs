namespace ixvatro.synclient.component
{
    /// <summary>
    /// UploadFileCommand runs only for New and Start, sets OK on success, and sets Error on failure
    /// or cancellation.
    /// </summary>
    public enum ExecStage
    {
        /// <summary>
        /// 未开始
        /// </summary>
        New,
        /// <summary>
        /// 开始
        /// </summary>
        Start,
        /// <summary>
        /// 已完成
        /// </summary>
        OK,
        /// <summary>
        /// 冲突
        /// </summary>
        Conflict,
        /// <summary>
        /// 错误
        /// </summary>
        Error
    }
    /// <summary>
    /// 命令类型
    /// </summary>
    public enum CommandType
    {
        UploadFile,
        DownlaodFile,
        DeleteCloudFile,
        DeleteLocalFile,
        CreateCloudFolder,
        DeleteCloudFolder,
        CreateLocalFolder,
        DeleteLocalFolder,
        SubFileChanged,//子文件变更
        /// <summary>
        /// 文件没有变更， 继续子文件分析 。
        /// </summary>
        NoChange,//没有改动不需要分析
    }
}
