/*
 * Form base class whose ShowError shows a message as an error-styled tooltip under a control
 * instead of opening a dialog box.
 */
using System.Windows.Forms;

namespace HouseClient.UI.Controls
{
    /// <summary>
    /// 窗体基类
    /// </summary>
    public class BaseForm : Form
    {
        /// <summary>
        /// One tooltip per form, reused by every ShowError call.
        /// </summary>
        private ToolTip _errorTip = new ToolTip();

        /// <summary>
        /// 在控件旁显示错误提示(不弹出对话框)
        /// </summary>
        public void ShowError(string message, Control control)
        {
            _errorTip.ToolTipIcon = ToolTipIcon.Error;
            _errorTip.ToolTipTitle = "提示";
            // The offset (0, control.Height) puts the tip just below the control's left edge, and
            // 3000 ms hides it after three seconds.
            _errorTip.Show(message, control, 0, control.Height, 3000);
        }
    }
}
