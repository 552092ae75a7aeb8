namespace ixvatro.client.domain.status
{
    /// <summary>
    /// 错误类型
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// 请求不存在
        /// </summary>
        error404,
        /// <summary>
        /// 服务器异常
        /// </summary>
        error500,
        /// <summary>
        /// 错误的请求认证或者会话已经过期，需要重新登录
        /// </summary>
        errorCheckToken,
        /// <summary>
        /// 错误的请求数据
        /// </summary>
        errorRequestData,
        /// <summary>
        /// 错误的商户帐号数字签名
        /// </summary>
        errorCheckHashkey,
        /// <summary>
        /// 错误的企业编码
        /// </summary>
        errorWrongAccount,
        /// <summary>
        /// 错误的登录密码
        /// </summary>
        errorWrongPWD,
        /// <summary>
        /// 错误的动态密码
        /// </summary>
        errorDynamicPwd,
        /// <summary>
        /// 新建文件已经存在，比如新建的目录已经存在，或者上传文件到服务器发现服务器已经存在相同的文件
        /// </summary>
        errorSameFile,
        /// <summary>
        /// 重复的目录
        /// </summary>
        errorSameFolder,
        /// <summary>
        /// 企业网盘配额不够无法映射文件
        /// </summary>
        errorNoSpace,
        /// <summary>
        /// 其他任务在处理中，稍后重试
        /// </summary>
        errorProcessing,
        /// <summary>
        /// 无法新建目录或者创建文件，可能是磁盘空间不够
        /// </summary>
        errorNoDiskSpace,
        /// <summary>
        /// 人员帐户数超限
        /// </summary>
        errorUserNoOver,
        /// <summary>
        /// 添加员工帐户的时候使用的编码已经存在
        /// </summary>
        errorEmployeeAlreadyExist,
        /// <summary>
        /// 企业编码已经存在
        /// </summary>
        errorEnterpriseAlreadyExist,
        /// <summary>
        /// 未找到文件
        /// </summary>
        errorFileNotFound,
        /// <summary>
        /// 文件锁定
        /// </summary>
        errorFileLocked,
        /// <summary>
        /// 没有操作权限
        /// </summary>
        errorNoPermission,
        /// <summary>
        /// 员工帐户锁定
        /// </summary>
        errorUserLocked,
        /// <summary>
        /// 方法不支持
        /// </summary>
        errorNotSupported,
        /// <summary>
        /// 目录空间超额
        /// </summary>
        errorFolderSpaceOver,
        /// <summary>
        /// 目录不能超过企业或部门容量
        /// </summary>
        errorFolderMaxSize,
        /// <summary>
        /// 超过父级目录尺寸不够
        /// </summary>
        errorNoParentMaxSize,
        /// <summary>
        /// 超过会议限制
        /// </summary>
        errorConferenceMemberOver,
        /// <summary>
        /// 可下载次数超额
        /// </summary>
        errorDownCountOver,
        /// <summary>
        /// 链接超额或者过期
        /// </summary>
        errorExpirationTimeOver,
        /// <summary>
        /// 版本冲突，已经有其他成员更新了此文件
        /// </summary>
        errorVersionConflict,
        /// <summary>
        /// 文件审核失败
        /// </summary>
        errorAuditFail,
        /// <summary>
        /// 同名目录已经存在
        /// </summary>
        errorSameName,
        /// <summary>
        /// 未知订单ID
        /// </summary>
        errorOrderNotExist,
        /// <summary>
        /// 目录已经删除
        /// </summary>
        errorFolderDeleted,
        /// <summary>
        /// 文件已经删除
        /// </summary>
        errorFileDeleted,
        /// <summary>
        /// 不能移动到子目录
        /// </summary>
        errorMoveToSubFolder,
        /// <summary>
        /// 不能移动到自己
        /// </summary>
        errorMoveToOwn,
        /// <summary>
        /// 不能编辑系统目录
        /// </summary>
        errorEditSysFolder,
        /// <summary>
        /// 不能编辑管理员
        /// </summary>
        errorEditAdmin,
        /// <summary>
        /// 磁盘空间已满
        /// </summary>
        errorDiskUsedOver,
        /// <summary>
        /// 错误的文件md5值
        /// </summary>
        errorCheckFileMd5,
        /// <summary>
        /// 错误的文件块MD5值
        /// </summary>
        errorCheckBlockMd5,
        /// <summary>
        /// 超过了单个文件的最大限制
        /// </summary>
        errorOverMaxSize,
        /// <summary>
        /// 禁用个人网盘
        /// </summary>
        errorPersonalDiskDisabled,
        /// <summary>
        /// 管理员已经存在
        /// </summary>
        errorAdminExists,
        /// <summary>
        /// LDAP Connection错误
        /// </summary>
        errorLdapConnection,
        /// <summary>
        /// 考勤正在进行中
        /// </summary>
        errorExistAttending,
        /// <summary>
        /// 无效的license
        /// </summary>
        errorLicense,
        /// <summary>
        /// 帐户已经过期
        /// </summary>
        errorAccountExpired,
        /// <summary>
        /// 帐户已被使用
        /// </summary>
        errorAccountUsed,
        /// <summary>
        /// 错误的短信验证码
        /// </summary>
        errorValidationCode,
        /// <summary>
        /// 账户未激活
        /// </summary>
        errorUserNotActive,
        /// <summary>
        /// 用户非有效状态，需要完成个人信息编辑
        /// </summary>
        errorWaiting,
        /// <summary>
        /// 帐户已删除
        /// </summary>
        errorUserDeleted,
        /// <summary>
        /// 已被企业授权
        /// </summary>
        errorAlreadyAuthed,
        /// <summary>
        /// 未获得企业授权
        /// </summary>
        errorNotAuthed,
        /// <summary>
        /// 打包没有文件
        /// </summary>
        errorZipNoFiles,
        /// <summary>
        /// 打包失败
        /// </summary>
        errorZipFail,
        /// <summary>
        /// 打包文件超过最大尺寸
        /// </summary>
        errorZipMaxSize,
        /// <summary>
        /// 超过最大邮件限额
        /// </summary>
        errorMailOver,
        /// <summary>
        /// 超过最大短信限额
        /// </summary>
        errorSmsOver,
        /// <summary>
        /// 账户已激活
        /// </summary>
        errorAlreadyActived,
        /// <summary>
        /// 优惠码无效
        /// </summary>
        errorFreeCode,
        /// <summary>
        /// 今日已申请该服务
        /// </summary>
        errorTodayApplyOver,
        /// <summary>
        /// 会议不存在
        /// </summary>
        errorMeetingNotExist,
        /// <summary>
        /// 任务正在处理中
        /// </summary>
        errorTaskRunning,
        /// <summary>
        /// 部门不存在
        /// </summary>
        errorDepartmentNotExist,
        /// <summary>
        /// 超过企业标签最大个数
        /// </summary>
        errorEntLabelOver,
        /// <summary>
        /// 超过单文件标签最大个数
        /// </summary>
        errorFileLabelOver,
        /// <summary>
        /// 神秘码无效
        /// </summary>
        errorSurpriseCode,
        /// <summary>
        /// 神秘码已过期
        /// </summary>
        errorSurpriseCodeExpired,
        /// <summary>
        /// 神秘码已被使用
        /// </summary>
        errorSurpriseCodeUsed,
        /// <summary>
        /// 神秘包超过最大打开次数
        /// </summary>
        errorSurpriseOver,
        /// <summary>
        /// 神秘码对应目录不允许重复领取
        /// </summary>
        errorHasReceived,
        /// <summary>
        /// token过期
        /// </summary>
        errorTokenExpired,
        /// <summary>
        /// token无效
        /// </summary>
        errorTokenInvalid,
        /// <summary>
        /// 登录ip受限
        /// </summary>
        errorRestrictIP,
        /// <summary>
        /// 用户认证已过期
        /// </summary>
        errorEntAuthExpired,
        /// <summary>
        /// 账户或密码异常
        /// </summary>
        errorAccountOrPassword,
        /// <summary>
        /// 企业或部门目录无效
        /// </summary>
        errorParentDeleted,
        /// <summary>
        /// 该token已被验证过且仅允许被验证一次
        /// </summary>
        errorTokenVerified
    };
}
