using Newtonsoft.Json;

namespace ixvatro.synclient.component
{
    /// <summary>
    /// 同步对象类型
    /// </summary>
    public enum EntityType
    {
        /// <summary>
        /// File = 0 and Folder = 1 by declaration order. Reordering changes any numbers already
        /// stored or serialized.
        /// </summary>
        File,//文件
        Folder // 目录
    }


    /// <summary>
    /// 枚举文件的变化情况
    /// </summary>
    public enum ModifyState
    {
        /// <summary>
        /// 云端与本地，两边都没有。
        /// </summary>
        None,
        /// <summary>
        /// 文件没有任何改动， 本地存在，云端存在， 数据库存在。
        /// </summary>
        Unchanged,//文件没有任何改动， 本地存在，云端存在， 数据库存在。
        /// <summary>
        /// 文件是在本地添加的多， 本地存在， 云端不存在
        /// </summary>
        Added, //文件是在本地添加的多， 本地存在， 云端不存在
        /// <summary>
        /// 文件是在本地删除的， 本地不存在， 云端存在
        /// </summary>
        Deleted, //文件是在本地删除的， 本地不存在， 云端存在
        /// <summary>
        /// 文件在两边都修改了， 修改时间大于上次同步时间
        /// </summary>
        Modified //文件在两边都修改了， 修改时间大于上次同步时间
    }
}
