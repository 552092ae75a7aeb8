namespace ixvatro.client.domain.model.dto
{
    public static class EnterpriseStatus
    {
        /// <summary>
        /// 停用
        /// </summary>   
        public const string Suspended = "0";
        /// <summary>
        /// 免费版
        /// </summary>
        public const string Free = "1";
        /// <summary>
        /// 专业版
        /// </summary>
        public const string Pay = "3";
    }


    /// <summary>
    /// 文件类型
    /// </summary>
    public static class FileType
    {
        /// <summary>
        /// 企业文件类型
        /// </summary>
        public const string EntFile = "sharedisk";

        /// <summary>
        /// 个人文件类型
        /// </summary>
        public const string PersonalFile = "onlinedisk";

        /// <summary>
        /// 会议文件类型
        /// </summary>
        public const string ConferenceDoc = "conferenceDoc";

        /// <summary>
        /// 用户头像
        /// </summary>
        public const string UserIcon = "icon";

        /// <summary>
        /// 企业logo
        /// </summary>
        public const string EntLogo = "EntLogo";

        /// <summary>
        /// 即时通讯附件
        /// </summary>
        public const string SendFile = "sendfile";

        /// <summary>
        /// 语音文件
        /// </summary>
        public const string SendVoice = "sendvoice";

        /// <summary>
        /// 备份企业文件
        /// </summary>
        public const string BackupEntFile = "backup_ent_file";

        /// <summary>
        /// 群组文件
        /// </summary>
        public const string GroupFile = "groupfile";
    }

    /// <summary>
    /// 上传方式
    /// </summary>
    public enum UploadType
    {
        /// <summary>
        /// 单片上传
        /// </summary>
        Single,

        /// <summary>
        /// 分片上传
        /// </summary>
        Section,
    }
}
