using System.Windows.Forms;

namespace ixvatro.autoupdate
{
    /// <summary>
    /// Thin wrappers over MessageBox.Show that supply default titles, buttons and icons. Every call
    /// blocks the calling thread until the user closes the box.
    /// </summary>
    public class MessageBoxHelper
    {
        /// <summary>
        /// 获取用户响应
        /// </summary>
        /// <param name="message">询问信息</param>
        /// <param name="title">询问标题</param>
        /// <param name="buttons">响应按钮</param>
        /// <param name="icon">询问图标</param>
        /// <param name="defaultButton">默认按钮</param>
        /// <returns></returns>
        public static DialogResult GetUserResponse(string message, string title, MessageBoxButtons buttons = MessageBoxButtons.YesNo,
            MessageBoxIcon icon = MessageBoxIcon.Question, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            // Returns the button pressed. With the defaults that is Yes or No, and Yes (Button1)
            // has focus initially.
            return MessageBox.Show(message, title, buttons, icon, defaultButton);
        }

        /// <summary>
        /// 显示信息
        /// </summary>
        /// <param name="message">信息</param>
        /// <param name="title">标题</param>
        /// <param name="buttons">按钮类型</param>
        /// <param name="icon"></param>
        public static void ShowMessage(string message, string title = "提示信息", MessageBoxButtons buttons = MessageBoxButtons.OK, 
            MessageBoxIcon icon = MessageBoxIcon.Asterisk)
        {
            // The DialogResult is discarded, so callers cannot tell which button was chosen even
            // when they pass buttons other than OK.
            MessageBox.Show(message, title, buttons, icon);
        }
        /// <summary>
        /// 显示警示信息
        /// </summary>
        /// <param name="message">信息</param>
        /// <param name="title">标题</param>
        /// <param name="buttons">按钮类型</param>
        /// <param name="icon"></param>
        public static void ShowWarning(string message, string title = "警告信息", MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.Exclamation)
        {
            MessageBox.Show(message, title, buttons, icon);
        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        /// <param name="message">错误信息</param>
        /// <param name="title">标题</param>
        /// <param name="buttons">按钮类型</param>
        /// <param name="icon"></param>
        public static void ShowError(string message,string title ="错误消息", MessageBoxButtons buttons= MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.Hand)
        {
            MessageBox.Show(message, title, buttons, icon);
        }

    }
}
