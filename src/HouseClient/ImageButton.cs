/*
 * Button with three extra flags, Checked, EnableChecked and IsGray, which are plain properties
 * with no logic of their own here.
 */
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 图片按钮
    /// </summary>
    public class ImageButton : Button
    {
        public bool Checked { get; set; }

        public bool EnableChecked { get; set; }

        public bool IsGray { get; set; }
    }
}
