/*
 * Represents one personal listing. It is first filled from a list page, with IsSimple true, and
 * later completed by a spider's ParseInfoPage. CreateKeywordEx turns the title, a summary line and
 * the address into display HTML. Every piece is HTML-encoded. In the title and the address, each
 * case-insensitive occurrence of the keyword is wrapped in a red font tag.
 */
using System;
using System.Net;
using System.Text;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 一条个人房源
    /// </summary>
    public class RemindHouseInfo
    {
        public int HouseId;
        /// <summary>
        /// Created up front so its SpiderType can be read without a null check. Its default value
        /// is Rent (0).
        /// </summary>
        public ListpagerKey ListpagerKey = new ListpagerKey();
        public Website.Website SpiderWebsite;
        public string PageURL;
        public string Title;
        public DateTime PublishTime;
        /// <summary>
        /// 只有列表页上的数据, 详细页还没有读取
        /// </summary>
        public bool IsSimple = true;
        public bool IsRead;
        public NewTypeEnum NewType;
        public string Contacter;
        public string ContacterTelNO;
        public string ContacterTelNOImgUrl;
        /// <summary>
        /// 价格: 出售/求购为万元, 出租/求租为元/月
        /// </summary>
        public double Price;
        /// <summary>
        /// 面积(平方米)
        /// </summary>
        public double Area;
        /// <summary>
        /// 室数
        /// </summary>
        public int Rooms;
        public int Floor;
        public string Address;
        public HouseDataSubType SubType;
        public KeywordEx KeywordEx;

        /// <summary>
        /// 生成显示用的HTML, 关键字高亮
        /// </summary>
        public void CreateKeywordEx(string keyword)
        {
            // Sell and ToBuy prices are in 万元, while Rent and ToHire prices are per month. Alias
            // names compare equal to these values.
            string unit = ListpagerKey.SpiderType == SpiderType.Sell || ListpagerKey.SpiderType == SpiderType.ToBuy ? "万元" : "元/月";
            // For example, 住宅 with 3 rooms, 89.5 m², floor 6 and price 120 for Sell gives "住宅 3室
            // 89.5㎡ 6层 120万元". The keyword is not highlighted in this line.
            string info = string.Format("{0} {1}室 {2}㎡ {3}层 {4}{5}", SubType, Rooms, Area, Floor, Price, unit);
            KeywordEx = new KeywordEx
            {
                TitleHTML = Highlight(Title, keyword),
                HouseInfoHTML = WebUtility.HtmlEncode(info),
                AddressHTML = Highlight(Address, keyword),
            };
        }

        private static string Highlight(string text, string keyword)
        {
            text = text ?? string.Empty;
            // An empty keyword must return here: IndexOf with an empty string always finds a match
            // at start, so the loop below would never end.
            if (string.IsNullOrEmpty(keyword))
            {
                return WebUtility.HtmlEncode(text);
            }
            StringBuilder html = new StringBuilder();
            int start = 0;
            int i;
            // Each search starts after the previous match, so matches never overlap. Searching
            // "aaa" for "aa" highlights only the first two letters. The text between matches is
            // encoded separately, so the font tags stay unencoded. A match keeps its original
            // casing: searching "Sea view, SEA breeze" for "sea" wraps "Sea" and "SEA".
            while ((i = text.IndexOf(keyword, start, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                html.Append(WebUtility.HtmlEncode(text.Substring(start, i - start)));
                html.Append("<font color=\"red\">" + WebUtility.HtmlEncode(text.Substring(i, keyword.Length)) + "</font>");
                start = i + keyword.Length;
            }
            html.Append(WebUtility.HtmlEncode(text.Substring(start)));
            return html.ToString();
        }
    }
}
