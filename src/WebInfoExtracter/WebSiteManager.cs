/*
 * Single shared instance that returns a new list of every WebsiteConfig entry point of a given
 * type. The list is empty when there are none.
 */
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter
{
    public class WebSiteManager
    {
        public static readonly WebSiteManager Instance = new WebSiteManager();

        public List<WebSiteUrl> QueryWebSiteUrl(WebSiteType type)
        {
            return WebsiteConfig.WebSiteUrlList.FindAll(item => item.WebSiteType == type);
        }
    }
}
