/*
 * Groups constants: request-source user-agent strings, integer user-type codes, and online-status
 * strings held as private instance fields.
 */
namespace ixvatro.client.domain.model.dto
{
    //请求来源user-agent
    public class UserAgent
    {
        //Web端：["web","pelrafen_desktop"]
        public const string Web = "web";

        /// <summary>
        /// Listed with Web as the second value for the web side.
        /// </summary>
        public const string Desktop = "pelrafen_desktop";

        //Android端：["android"]
        public const string Android = "android";

        //iPhone端：["iPhone"]
        public const string iPhone = "iPhone";

        //iPad端：["iPad"]
        public const string iPad = "iPad";
    }

    //用户类型
    public class UserType
    {
        /// <summary>
        /// Int codes, the same type as the UserType fields of LogonDTO and UserNewDTO.
        /// </summary>
        public const int BusinessUser = 1;     //业务用户
        public const int Administrator = 2;    //企业管理员
        public const int SecondAdministrator = 3; //第二管理员
    }

    //在线状态
    public class OnlineStatus
    {
        private string Online = "online";//在线
        private string Offline = "offline";//离线
        private string Busy = "busy"; //忙碌
        private string Corbet = "corbet";//打扰
        private string Leave = "leave";//离开
        private string Logout = "logout";//注销
    }
}
