/*
 * Scrapes one site's pages with regexes. ParseListPage turns each title link into a simple
 * RemindHouseInfo. It resolves the link against the list page and parses its publish time.
 * ParseInfoPage then fills in detail fields from elements found by their id attribute. It needs
 * PageURL already set, because a relative phone-image URL is resolved against it. GetSpiderType
 * reads the listing kind from a detail URL's path. ParseTime reads relative and absolute time text
 * against the server date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// zp365 网站的列表页与明细页解析
    /// </summary>
    public class Zp365Spider
    {
        /// <summary>
        /// An item must be a title anchor followed, after nothing but whitespace, by a time span.
        /// Items laid out any other way are skipped without notice.
        /// </summary>
        private static readonly Regex _itemRegex = new Regex("<a class=\"title\" href=\"(?<url>[^\"]+)\"[^>]*>(?<title>[^<]*)</a>\\s*<span class=\"time\">(?<time>[^<]*)</span>", RegexOptions.IgnoreCase);
        private static readonly Regex _telImgRegex = new Regex("<img id=\"telimg\" src=\"(?<v>[^\"]+)\"", RegexOptions.IgnoreCase);
        private static readonly Regex _kindRegex = new Regex("/(?<v>rent|sell|tohire|tobuy)/\\d+\\.html", RegexOptions.IgnoreCase);

        /// <summary>
        /// 解析列表页: 标题, 明细网址, 发布时间
        /// </summary>
        public List<RemindHouseInfo> ParseListPage(string html, string pageUrl)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            foreach (Match m in _itemRegex.Matches(html))
            {
                RemindHouseInfo info = new RemindHouseInfo();
                // A relative href such as ../123.html resolves against the list page's directory.
                // pageUrl must be absolute, or the Uri constructor throws.
                info.PageURL = new Uri(new Uri(pageUrl), WebUtility.HtmlDecode(m.Groups["url"].Value)).ToString();
                info.Title = WebUtility.HtmlDecode(m.Groups["title"].Value).Trim();
                // ParseTime throws on unrecognised text, which aborts the whole list, not just
                // this item.
                info.PublishTime = ParseTime(m.Groups["time"].Value.Trim());
                list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// 解析明细页, 填写联系人, 电话, 价格, 面积, 户型, 楼层, 地址
        /// </summary>
        public void ParseInfoPage(string html, RemindHouseInfo info)
        {
            // The list-page title is replaced only when the detail page has a non-empty one.
            string title = Field(html, "title");
            if (!string.IsNullOrEmpty(title))
            {
                info.Title = title;
            }
            info.Contacter = Field(html, "contacter");
            info.ContacterTelNO = Field(html, "tel");
            Match img = _telImgRegex.Match(html);
            info.ContacterTelNOImgUrl = img.Success ? new Uri(new Uri(info.PageURL), WebUtility.HtmlDecode(img.Groups["v"].Value)).ToString() : string.Empty;
            // TryParse sets the field to 0 when it fails, so a missing or malformed value
            // overwrites any earlier value. The invariant culture reads "89.5" as 89.5.
            double.TryParse(Field(html, "price"), NumberStyles.Float, CultureInfo.InvariantCulture, out info.Price);
            double.TryParse(Field(html, "area"), NumberStyles.Float, CultureInfo.InvariantCulture, out info.Area);
            // These use the current culture. Text with a suffix, such as "3室", fails and gives 0.
            int.TryParse(Field(html, "rooms"), out info.Rooms);
            int.TryParse(Field(html, "floor"), out info.Floor);
            info.Address = Field(html, "address");
        }

        /// <summary>
        /// 由明细网址得到房源类别, 不是明细网址时为null
        /// </summary>
        public static SpiderType? GetSpiderType(string url)
        {
            // Matches /kind/digits.html anywhere in the URL, ignoring case, so a path ending
            // /SELL/4521.html gives Sell.
            Match m = _kindRegex.Match(url ?? string.Empty);
            if (!m.Success)
            {
                return null;
            }
            switch (m.Groups["v"].Value.ToLower())
            {
                case "sell": return SpiderType.Sell;
                case "tohire": return SpiderType.ToHire;
                case "tobuy": return SpiderType.ToBuy;
                // After the three cases above, "rent" is the only value the regex group can still
                // hold.
                default: return SpiderType.Rent;
            }
        }

        /// <summary>
        /// 发布时间: "今天 09:30", "昨天 18:20" 或 "2026-12-01 10:00"
        /// </summary>
        public static DateTime ParseTime(string text)
        {
            // Relative times are based on the server's date, not the local clock.
            DateTime today = HouseGlobal.SrvDateTime.Date;
            TimeSpan time;
            // "今天 09:30" gives today plus 9:30. If the text after the prefix is not a time, it
            // falls through to ParseExact, which throws.
            if (text.StartsWith("今天") && TimeSpan.TryParse(text.Substring(2).Trim(), out time))
            {
                return today + time;
            }
            if (text.StartsWith("昨天") && TimeSpan.TryParse(text.Substring(2).Trim(), out time))
            {
                return today.AddDays(-1) + time;
            }
            // A date-only value gives midnight of that day. Any other format throws
            // FormatException.
            return DateTime.ParseExact(text, new[] { "yyyy-MM-dd HH:mm", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        private static string Field(string html, string id)
        {
            // Captures only the text up to the first '<', so a value containing nested tags yields
            // just the text before the first tag. A missing id gives an empty string.
            Match m = Regex.Match(html, "id=\"" + id + "\"[^>]*>(?<v>[^<]*)<", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups["v"].Value).Trim() : string.Empty;
        }
    }
}
