/*
 * Tracks the selected house category and renders the four category links, each with an unread
 * count from UnreadHouse.GetCount. The selected link is highlighted.
 */
using System.Text;
using HouseClient.WebInfoExtracter.Extracter_Bll;

namespace HouseClient.WebInfoExtracter.UI.HouseList
{
    /// <summary>
    /// 房源类别: 出租, 出售, 求租, 求购
    /// </summary>
    public class SpiderTypeArgs
    {
        private static readonly string[] _names = new string[] { "出租", "出售", "求租", "求购" };

        public SpiderType SpiderType = SpiderType.Rent;

        public static SpiderType GetSpiderType(int index)
        {
            // Index and enum value must line up with the order of _names. ToHtml passes each link
            // index through here and compares it with (int)SpiderType.
            return (SpiderType)index;
        }

        /// <summary>
        /// 四个类别的链接, 带未读条数, 当前类别加粗
        /// </summary>
        public string ToHtml()
        {
            StringBuilder html = new StringBuilder();
            for (int i = 0; i < _names.Length; i++)
            {
                // Only the link whose index equals the current SpiderType gets the bold orange
                // style; the others get no style attribute.
                string style = i == (int)SpiderType ? " style=\"color:#eb6100;font-weight:bold;\"" : string.Empty;
                html.AppendFormat("<a name=\"HouseOfSpiderTypeArgs\" index=\"{0}\"{1}>{2}<span id=\"span_SpiderTypeArgs_{0}\">[{3}]</span></a>", i, style, _names[i], UnreadHouse.GetCount(GetSpiderType(i)));
            }
            return html.ToString();
        }
    }
}
