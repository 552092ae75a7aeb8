namespace ixvatro.synclient.component
{
    /// <summary>
    /// 任务记录事件通知阶段
    /// </summary>
    public enum ExecuteStage
    {
        /// <summary>
        /// 新增任务
        /// </summary>
        New=0,

        /// <summary>
        /// 任务开始执行
        /// </summary>
        Start,

        /// <summary>
        /// 任务执行成功，或同步执行成功
        /// </summary>
        OK,

        /// <summary>
        /// 版本冲突
        /// </summary>
        Conflict,

        /// <summary>
        /// 执行失败
        /// </summary>
        Error
    }
}
