/*
 * A site's names and, for each WebSiteType, one regex that recognises its detail-page URLs.
 * WebsiteConfig fills these in.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 网站及其各类房源明细网址的规则
    /// </summary>
    public class WebSite
    {
        public string EnName;
        public string Name;
        public Dictionary<WebSiteType, Regex> UrlRegexs = new Dictionary<WebSiteType, Regex>();

        /// <summary>
        /// 网址是否为该网站此类型的房源明细页
        /// </summary>
        public bool CheckIsRightUrl(string url, WebSiteType type, ref Regex regex)
        {
            // If the type has no regex, the result is false and regex is set to null. Otherwise
            // regex is returned even when the url is empty or does not match. The url is trimmed
            // before matching.
            if (!UrlRegexs.TryGetValue(type, out regex))
            {
                return false;
            }
            return !string.IsNullOrEmpty(url) && regex.IsMatch(url.Trim());
        }
    }
}
