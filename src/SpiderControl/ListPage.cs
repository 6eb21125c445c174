/*
 * State of one crawled list page. SpiderManager keeps it in ListPages and looks it up by Url, so
 * counts, times and errors survive changes to the site selection.
 */
using System;

namespace HouseClient.WebInfoExtracter.SpiderControl
{
    /// <summary>
    /// 采集的一个列表页及其采集情况
    /// </summary>
    public class ListPage
    {
        public Website.Website Website;
        public WebsiteSub Sub;
        public SpiderType SpiderType;
        public string Url;
        /// <summary>
        /// Null until the first crawl; set after every attempt, including failed ones.
        /// </summary>
        public DateTime? LastCrawlTime;
        /// <summary>
        /// 累计发现的新房源数
        /// </summary>
        public int NewCount;
        /// <summary>
        /// Message from the last failed crawl; null after a successful one.
        /// </summary>
        public string LastError;
    }
}
