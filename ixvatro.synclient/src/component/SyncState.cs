namespace ixvatro.synclient.component
{
    /// <summary>
    /// Values follow declaration order, from New = 0 to Fail = 7.
    /// </summary>
    public enum SyncState
    {

        New,
        Init, //开始执行初始化(检查 文件 磁盘 容量)
        Scanning,//开始扫描本地文件， 初始化数据
        Analyze,//开始分析
        Synchronizing,//同步中
        Pause,//暂停
        Complete,//完成
        Fail  //失败
    }
}
