/*
 * Declares plain enums for sync mode, conflict resolution, folder kinds and privacy consent; only
 * the folder and privacy enums pin explicit numeric values.
 */
namespace ixvatro.synclient.component
{
    public enum SyncType
    {
        Sync,
        Backup
    }
    //冲突解决规则
    public enum ConflictResolution
    {
        LocalWin,//本地覆盖云端
        CloudWin, //云端覆盖本地
        Auto //自动保留两者
    }

    public enum PelrafenFolderType
    {
        NotDefined = 0,
        Account = 1,
        Persional = 2,
        Enterprise = 3,
        Group = 4,
        Sync = 5
    }
}

namespace ixvatro.synclient
{
    public enum PrivacyStatus
    {

        None = 0,
        Agree = 1,
        Disagree = 2

    }
}
