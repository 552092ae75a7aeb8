namespace ixvatro.client.domain.model.dto
{
    /// <summary>
    /// Const values are copied into callers when they compile, so changing one needs them rebuilt.
    /// FilePermission below numbers members 0 to 8 in order.
    /// </summary>
    public class ShareType
    {
        // 预览
        public const  string Preview  = "Preview";
        // 上传文件
        public const string Upload = "Upload";
        // 下载文件
        public const string Download = "Download";
    }

    /// <summary>
    /// 文件权限参数
    /// </summary>
    public enum FilePermission
    {
        // 文件可见
        Visible,
        // 文件可读
        Read,
        // 文件编辑
        Write,
        // 文件上传
        Upload,
        // 文件下载
        Download,
        // 文件删除
        Delete,
        // 文件分享
        Share,
        // 文件本地
        Local,
        // 文件管理(上传，下载，预览，创建文件夹
        Manage
    }
}
