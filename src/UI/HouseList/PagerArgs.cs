/*
 * Holds the paging state of a house list and renders it as an HTML pager: a count summary, first
 * and previous links, up to nine page numbers centred on the current page, and next and last
 * links. Each link carries its page number in a pageindex attribute.
 */
using System;
using System.Text;

namespace HouseClient.WebInfoExtracter.UI.HouseList
{
    /// <summary>
    /// 分页: 页号从1开始
    /// </summary>
    public class PagerArgs
    {
        public int PageIndex = 1;
        public int PageSize = 20;
        /// <summary>
        /// 符合条件的记录数, 查询时设置
        /// </summary>
        public int RecordCount;

        public int PageCount
        {
            // Ceiling division with a floor of one page. RecordCount 41 with PageSize 20 gives (41
            // + 19) / 20 = 3, and RecordCount 0 gives 0, which is raised to 1.
            get { return Math.Max(1, (RecordCount + PageSize - 1) / PageSize); }
        }

        public string ToHtml()
        {
            StringBuilder html = new StringBuilder();
            html.AppendFormat("共{0}条 第{1}/{2}页 ", RecordCount, PageIndex, PageCount);
            if (PageIndex > 1)
            {
                html.Append(Link(1, "首页") + Link(PageIndex - 1, "上一页"));
            }
            // The window runs from four pages before the current page to four after it, clipped to
            // the range 1..PageCount. Page 2 of 10 shows pages 1 to 6.
            for (int i = Math.Max(1, PageIndex - 4); i <= Math.Min(PageCount, PageIndex + 4); i++)
            {
                html.Append(i == PageIndex ? "<strong>" + i + "</strong> " : Link(i, i.ToString()));
            }
            if (PageIndex < PageCount)
            {
                html.Append(Link(PageIndex + 1, "下一页") + Link(PageCount, "末页"));
            }
            return html.ToString();
        }

        private static string Link(int pageIndex, string text)
        {
            return string.Format("<a name=\"Pager\" pageindex=\"{0}\">{1}</a> ", pageIndex, text);
        }
    }
}
