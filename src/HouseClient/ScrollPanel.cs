using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 可滚动的面板
    /// </summary>
    public class ScrollPanel : Panel
    {
    }
}
