namespace ixvatro.client.domain.model.param
{
    public enum FileModeType
    {
        /// <summary>
        /// 全量网盘
        /// </summary>
        All,

        /// <summary>
        /// 仅外链
        /// </summary>
        Only,

        /// <summary>
        /// 外链
        /// </summary>
        Link,

        /// <summary>
        /// 收集
        /// </summary>
        Remind,

        /// <summary>
        /// 我分享的
        /// </summary>
        Share,

        /// <summary>
        /// 共享给我的 
        /// </summary>
        ShareToMe,

        /// <summary>
        /// 目录
        /// </summary>
        Folders,

        /// <summary>
        /// 管理目录
        /// </summary>
        ManagerFolders,

        /// <summary>
        /// 管理
        /// </summary>
        Manager,

        /// <summary>
        /// 同步目录
        /// </summary>
        SyncFolders,

        /// <summary>
        /// 同步
        /// </summary>
        Sync
    }
}
