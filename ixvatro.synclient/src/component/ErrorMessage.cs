/*
 * Maps error codes returned by the server to Chinese messages for the user.
 */
namespace ixvatro.synclient.component
{
    public class ErrorMessage
    {
        /// <summary>
        /// Static and stateless, so it can be called from anywhere without an instance.
        /// </summary>
        public static string GetMessage(string errorCode)
        {
            // Every switch branch overwrites this value, so the empty string is never returned.
            string msg = "";
            switch (errorCode)
            {
                case "errorTokenExpired":
                    msg = "用户Token过期，请重新登录！";
                    break;
                case "errorTokenInvalid":
                    msg = "用户Token错误，请重新登录！";
                    break;
                case "errorRestrictIP":
                    msg = "用的IP被限制，请联系管理员！";
                    break;
                case "errorRequestData":
                    msg = "http请求数据不符合规范，服务器端无法解析！";
                    break;
                case "errorFileTooLarge":
                    msg = "文件上传，文件太大，超过接口的最大限制！";
                    break;
                case "errorNoFileMd5":
                    msg = "文件上传，缺少文件MD5参数！";
                    break;
                case "errorFolderSpaceOver":
                    msg = "目标文件夹空间不足！";
                    break;
                case "errorPersonalDiskNoSpace":
                    msg = "个人网盘空间不足！请联系管理员增加个人空间。";
                    break;
                // Only the literal code "error500" matches here; other status-style codes, such as
                // "error404", fall through to the default message.
                case "error500":
                    msg = "系统后台错误，请联系管理员";
                    break;
                // Unlisted codes, including null or an empty string, all get the generic
                // unknown-error message.
                default:
                    msg = "系统发生未知错误，请联系管理员";
                    break;
            }

            return msg;

        }
    }
}
