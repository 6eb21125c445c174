/*
 * A collection site from WebsiteConfig.xml: its key, display name and categories with their
 * list-page URLs.
 */
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 用户所在地区的一个采集网站
    /// </summary>
    public class Website
    {
        public string Key;
        public string WebsiteName;
        public List<WebsiteSub> SubList = new List<WebsiteSub>();
    }
}
