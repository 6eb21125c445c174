/*
 * Holds the house list filters and renders them as HTML. Each ArgGroup is a row of links: index 0
 * is "不限", with no range, and each later index maps to a [min, max] pair, while the price, area
 * and floor rows also take a custom range. SetIndex and SetCustomValue change the selection, each
 * clearing the other kind; TryGetRange and WebsiteKey read it back. ToHtml writes the rows that
 * apply to the current SpiderType, and each link carries name and index attributes for its group
 * and position.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace HouseClient.WebInfoExtracter.UI.HouseList
{
    /// <summary>
    /// 房源筛选条件: 关键字, 是否简单房源, 以及每组筛选链接(序号0为不限)
    /// </summary>
    public class HouseArgs
    {
        /// <summary>
        /// 一组筛选链接
        /// </summary>
        private class ArgGroup
        {
            /// <summary>
            /// The dictionary key, also used as the links' name attribute and inside the custom
            /// input ids.
            /// </summary>
            public string Name;
            public string Title;
            public string Unit;
            /// <summary>
            /// Whether the row gets inputs for a custom range.
            /// </summary>
            public bool Custom;
            /// <summary>
            /// Texts and Ranges are parallel lists that both begin with the unlimited entry, so a
            /// link index is also the list index.
            /// </summary>
            public List<string> Texts = new List<string> { "不限" };
            public List<double[]> Ranges = new List<double[]> { null };
            /// <summary>
            /// 0 means unlimited; -1 means a custom range is in use.
            /// </summary>
            public int Index;
            /// <summary>
            /// When set, this takes precedence over Index.
            /// </summary>
            public double[] CustomRange;

            public ArgGroup Add(string text, double min, double max)
            {
                Texts.Add(text);
                Ranges.Add(new double[] { min, max });
                return this;
            }
        }

        /// <summary>
        /// Upper bound for open ranges such as "300万以上"; ToHtml shows it as an empty end input.
        /// </summary>
        private const double Max = double.MaxValue;

        public string Keyword = string.Empty;
        /// <summary>
        /// -1 全部, 0 只要详细房源, 1 只要简单房源
        /// </summary>
        public int IsSimple = -1;

        private SpiderTypeArgs _spiderTypeArgs;
        private Dictionary<string, ArgGroup> _groups = new Dictionary<string, ArgGroup>();

        public HouseArgs(SpiderTypeArgs spiderTypeArgs)
        {
            _spiderTypeArgs = spiderTypeArgs;
            // Link ranges are read as half-open, so neighbouring links such as 50-100 and 100-150
            // do not both include 100.
            AddGroup("HouseOfSellPriceArgs", "售价", "万", true).Add("50万以下", 0, 50).Add("50-100万", 50, 100).Add("100-150万", 100, 150).Add("150-200万", 150, 200).Add("200-300万", 200, 300).Add("300万以上", 300, Max);
            AddGroup("HouseOfRentPriceArgs", "租金", "元", true).Add("500元以下", 0, 500).Add("500-1000元", 500, 1000).Add("1000-1500元", 1000, 1500).Add("1500-2000元", 1500, 2000).Add("2000-3000元", 2000, 3000).Add("3000元以上", 3000, Max);
            AddGroup("HouseOfAreaArgs", "面积", "㎡", true).Add("50㎡以下", 0, 50).Add("50-70㎡", 50, 70).Add("70-90㎡", 70, 90).Add("90-120㎡", 90, 120).Add("120-150㎡", 120, 150).Add("150㎡以上", 150, Max);
            // Rooms use [n, n+1); for example, "二室" is [2, 3), meaning exactly 2.
            AddGroup("HouseOfTypeArgs", "户型", null, false).Add("一室", 1, 2).Add("二室", 2, 3).Add("三室", 3, 4).Add("四室", 4, 5).Add("五室以上", 5, Max);
            // "1-3层" is [1, 4), so floor 3 is included.
            AddGroup("HouseOfFloorArgs", "楼层", "层", true).Add("1-3层", 1, 4).Add("4-6层", 4, 7).Add("7-12层", 7, 13).Add("13层以上", 13, Max);
            ArgGroup subType = AddGroup("HouseOfSubTypeArgs", "分类", null, false);
            foreach (HouseDataSubType item in Enum.GetValues(typeof(HouseDataSubType)))
            {
                // One link per enum value, with range [value, value+1) to select exactly that
                // value.
                subType.Add(item.ToString(), (int)item, (int)item + 1);
            }
            ArgGroup website = AddGroup("HouseOfWebsiteArgs", "网站", null, false);
            foreach (Website.Website web in WebsiteConfig.UserAreaWebsiteList)
            {
                // Website links carry a placeholder range; TryGetRange returns false for this
                // group, and WebsiteKey reads the choice instead, with link i standing for list
                // entry i-1.
                website.Add(web.WebsiteName, 0, 0);
            }
            // 未读 is [0, 1) and 已读 is [1, 2).
            AddGroup("HouseOfStatusArgs", "状态", null, false).Add("未读", 0, 1).Add("已读", 1, 2);
        }

        private ArgGroup AddGroup(string name, string title, string unit, bool custom)
        {
            ArgGroup group = new ArgGroup { Name = name, Title = title, Unit = unit, Custom = custom };
            // Adding a name that already exists replaces its group.
            _groups[name] = group;
            return group;
        }

        /// <summary>
        /// 当前类别适用的筛选组: 出售/求购用售价, 出租/求租用租金
        /// </summary>
        public IEnumerable<string> Names
        {
            get
            {
                SpiderType type = _spiderTypeArgs.SpiderType;
                // Sell and ToBuy use the sale price group; every other type uses the rent price
                // group.
                string price = type == SpiderType.Sell || type == SpiderType.ToBuy ? "HouseOfSellPriceArgs" : "HouseOfRentPriceArgs";
                foreach (string name in _groups.Keys)
                {
                    // Only the price group that does not apply is left out; every other group is
                    // yielded.
                    if (!name.EndsWith("PriceArgs") || name == price)
                    {
                        yield return name;
                    }
                }
            }
        }

        /// <summary>
        /// 选中的网站Key, 不限时为null
        /// </summary>
        public string WebsiteKey
        {
            get
            {
                int index = _groups["HouseOfWebsiteArgs"].Index;
                // Index k selects website k-1 because of the leading unlimited link; 0, -1 and
                // out-of-range indexes give null.
                return index > 0 && index <= WebsiteConfig.UserAreaWebsiteList.Count ? WebsiteConfig.UserAreaWebsiteList[index - 1].Key : null;
            }
        }

        /// <summary>
        /// 选中的范围: 链接为 [min, max), 自定义为 [min, max]; 不限时返回false
        /// </summary>
        public bool TryGetRange(string name, out double min, out double max, out bool maxInclusive)
        {
            ArgGroup group = _groups[name];
            // A custom range takes precedence; otherwise the selected link's range is used, and 0
            // or an out-of-range index means no range.
            double[] range = group.CustomRange ?? (group.Index > 0 && group.Index < group.Ranges.Count ? group.Ranges[group.Index] : null);
            // For example, the link "50-100万" gives 50, 100 and false, while a custom range of 50
            // to 0 gives 50, double.MaxValue and true.
            maxInclusive = group.CustomRange != null;
            min = range == null ? 0 : range[0];
            max = range == null ? 0 : range[1];
            // The website group always reports false here.
            return range != null && name != "HouseOfWebsiteArgs";
        }

        /// <summary>
        /// 选择一个链接, 清除自定义范围
        /// </summary>
        public void SetIndex(string name, int index)
        {
            ArgGroup group;
            if (_groups.TryGetValue(name, out group))
            {
                // index is not range-checked; a value out of range acts as unlimited in
                // TryGetRange and highlights no link in ToHtml.
                group.Index = index;
                group.CustomRange = null;
            }
        }

        /// <summary>
        /// 自定义范围, 清除选中的链接; end 为0时不限上限
        /// </summary>
        public void SetCustomValue(string name, int start, int end)
        {
            ArgGroup group;
            if (_groups.TryGetValue(name, out group))
            {
                // -1 highlights no link, not even 不限.
                group.Index = -1;
                // For example, start 100 and end 0 give [100, double.MaxValue]; end is not
                // compared with start.
                group.CustomRange = new double[] { start, end > 0 ? end : Max };
            }
        }

        /// <summary>
        /// The same ids that ToHtml gives the custom inputs, for example "txt_HouseOfAreaArgs_S".
        /// </summary>
        public static string GetCustomSInputId(string name)
        {
            return "txt_" + name + "_S";
        }

        public static string GetCustomEInputId(string name)
        {
            return "txt_" + name + "_E";
        }

        public string ToHtml()
        {
            StringBuilder html = new StringBuilder();
            foreach (string name in Names)
            {
                ArgGroup group = _groups[name];
                html.Append("<div style=\"position: relative;\"><div class=\"condition_title\">" + group.Title + "：</div><div class=\"containerprice\">");
                for (int i = 0; i < group.Texts.Count; i++)
                {
                    string style = i == group.Index ? " style=\"color:#eb6100;font-weight:bold;\"" : string.Empty;
                    // The selected link is shown in bold orange, and link texts are HTML-encoded.
                    html.AppendFormat("<a name=\"{0}\" index=\"{1}\"{2}>{3}</a>", name, i, style, WebUtility.HtmlEncode(group.Texts[i]));
                }
                if (group.Custom)
                {
                    string s = group.CustomRange == null ? string.Empty : group.CustomRange[0].ToString();
                    // An upper bound of Max is shown empty, matching SetCustomValue, where end 0
                    // means no upper limit.
                    string e = group.CustomRange == null || group.CustomRange[1] == Max ? string.Empty : group.CustomRange[1].ToString();
                    html.AppendFormat("<span class=\"pricecond\"><input type=\"text\" id=\"{0}\" value=\"{1}\" />-<input type=\"text\" id=\"{2}\" value=\"{3}\" />{4} ", GetCustomSInputId(name), s, GetCustomEInputId(name), e, group.Unit);
                    html.AppendFormat("<input type=\"button\" class=\"smit\" name=\"{0}\" value=\"确定\" /></span>", name);
                }
                html.Append("</div></div>");
            }
            return html.ToString();
        }
    }
}
