/*
 * The static constructor reads WebsiteConfig.xml once and builds two views of each Website
 * element. A Website.Website with its Sub categories and list URLs goes into UserAreaWebsiteList.
 * A WebSite holding URL regexes is shared by that element's WebSiteUrl entries, which go into
 * WebSiteUrlList. Any exception is logged and stops loading, leaving whatever was already added;
 * nothing reloads the file. GetWebsite searches UserAreaWebsiteList in order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 程序目录下 WebsiteConfig.xml 中用户所在地区的网站
    /// </summary>
    public static class WebsiteConfig
    {
        public static List<Website.Website> UserAreaWebsiteList = new List<Website.Website>();
        public static List<WebSiteUrl> WebSiteUrlList = new List<WebSiteUrl>();

        static WebsiteConfig()
        {
            try
            {
                XDocument doc = XDocument.Load(Program.GetCurrentPath() + "WebsiteConfig.xml");
                foreach (XElement webEle in doc.Root.Elements("Website"))
                {
                    Website.Website web = new Website.Website { Key = (string)webEle.Attribute("Key"), WebsiteName = (string)webEle.Attribute("Name") };
                    foreach (XElement subEle in webEle.Elements("Sub"))
                    {
                        WebsiteSub sub = new WebsiteSub { SubKey = (string)subEle.Attribute("Key") };
                        // Enum.Parse accepts a name or a numeric string, so "2" gives 商铺. A
                        // missing attribute throws, which ends loading.
                        sub.SubType = (HouseDataSubType)Enum.Parse(typeof(HouseDataSubType), (string)subEle.Attribute("SubType"));
                        // 属性名按类别的值排列(类别有别名, 不能用 ToString)
                        string[] kinds = new string[] { "Rent", "Sell", "ToHire", "ToBuy" };
                        // The index is cast to the enum, so the array order must match its values:
                        // Rent 0, Sell 1, ToHire 2, ToBuy 3. A missing or empty attribute leaves
                        // that kind out, and HasType then returns false for it.
                        for (int i = 0; i < kinds.Length; i++)
                        {
                            string url = (string)subEle.Attribute(kinds[i]);
                            if (!string.IsNullOrEmpty(url))
                            {
                                sub.ListUrls[(SpiderType)i] = url;
                            }
                        }
                        web.SubList.Add(sub);
                    }
                    UserAreaWebsiteList.Add(web);

                    // One WebSite object is shared by every WebSiteUrl entry of this element.
                    WebSite site = new WebSite { EnName = web.Key, Name = web.WebsiteName };
                    foreach (XElement urlEle in webEle.Elements("WebSiteUrl"))
                    {
                        WebSiteType type = (WebSiteType)Enum.Parse(typeof(WebSiteType), (string)urlEle.Attribute("Type"));
                        // If the same Type appears twice, the later regex replaces the earlier
                        // one, but both entries are still added to WebSiteUrlList. An invalid
                        // pattern throws and ends loading.
                        site.UrlRegexs[type] = new Regex((string)urlEle.Attribute("Regex"), RegexOptions.IgnoreCase);
                        // ExpType is optional and defaults to 0.
                        WebSiteUrlList.Add(new WebSiteUrl { WebSite = site, WebSiteType = type, Key = (string)urlEle.Attribute("Key"), ListName = (string)urlEle.Attribute("ListName"), ExpType = (int?)urlEle.Attribute("ExpType") ?? 0 });
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("WebsiteConfig load error ", ex);
            }
        }

        /// <summary>
        /// 按网站Key取网站, 没有时为null
        /// </summary>
        public static Website.Website GetWebsite(string key)
        {
            // Returns the first site whose Key matches exactly, or null if none does.
            return UserAreaWebsiteList.Find(web => web.Key == key);
        }
    }
}
