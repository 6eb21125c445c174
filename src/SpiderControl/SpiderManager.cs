/*
 * Crawls the list pages the user chose on a background thread, then the detail pages of the houses
 * found there. Start queues every simple house stored in the database for detail reading, hooks
 * the browser grab handler and starts the loop. Run calls CrawlOnce at once when the enable flag
 * or the site selection changes, and otherwise every Interval. CrawlOnce rebuilds ListPages from
 * the selected sites, crawls each list page to add new houses and refresh reposted ones, then
 * works through WaitCrawlInfopage. Exceptions from event handlers are logged so they do not stop
 * the crawl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using HouseClient.WebInfoExtracter.UI;
using HouseClient.WebInfoExtracter.UI.HouseList;
using HouseClient.WebInfoExtracter.Website;

namespace HouseClient.WebInfoExtracter.SpiderControl
{
    /// <summary>
    /// 个人房源采集: 后台线程定时读取用户选择的列表页, 再读取新房源的明细页
    /// </summary>
    public static class SpiderManager
    {
        /// <summary>
        /// The index found in this array is cast to SpiderType, so this order must match the enum's
        /// numeric values.
        /// </summary>
        private static readonly string[] _kindKeys = new string[] { "rent", "sell", "tohire", "tobuy" };
        private static readonly Zp365Spider _spider = new Zp365Spider();
        /// <summary>
        /// Makes CrawlOnce calls from the loop and from other callers run one at a time.
        /// </summary>
        private static readonly object _crawlLock = new object();
        private static Thread _thread;

        /// <summary>
        /// 发现新房源或刷新的房源
        /// </summary>
        public static event Action<RemindHouseInfo> GetNewHouseDataHandler;
        /// <summary>
        /// 读取了房源的明细页
        /// </summary>
        public static event Action<RemindHouseInfo> GetDetailedHouseInfoHandler;
        /// <summary>
        /// 明细页的联系电话在黑名单中, 房源已删除
        /// </summary>
        public static event Action<RemindHouseInfo> GetDetailedInBlackListHandler;

        /// <summary>
        /// 两次采集的间隔
        /// </summary>
        public static TimeSpan Interval = TimeSpan.FromMinutes(3);

        /// <summary>
        /// 正在采集的列表页
        /// </summary>
        public static List<ListPage> ListPages = new List<ListPage>();

        public static void Start()
        {
            // Lets the house view form's grab action call back into this class.
            HouseViewForm.GetHouseInfoFromBrowserHandler = GetHouseInfoFromBrowser;
            foreach (SpiderType spiderType in new[] { SpiderType.Rent, SpiderType.Sell, SpiderType.ToHire, SpiderType.ToBuy })
            {
                SearchArgs searchArgs = new SearchArgs();
                searchArgs.ReSetSpiderType(spiderType);
                searchArgs.HouseArgs.IsSimple = 1;
                // The very large page size makes one query return every simple house of the
                // category, so details left unread by an earlier run are queued again;
                // WaitCrawlInfopage ignores repeated HouseIds.
                searchArgs.PagerArgs.PageSize = 99999;
                DataAccess.GetHouseInfoList(searchArgs).ForEach(WaitCrawlInfopage.Add);
            }
            // A background thread, so the endless loop does not keep the process alive at exit.
            _thread = new Thread(Run);
            _thread.IsBackground = true;
            _thread.Start();
        }

        private static void Run()
        {
            // null never equals a built key, so the first pass with reminding enabled crawls at
            // once.
            string lastSites = null;
            DateTime next = DateTime.MinValue;
            while (true)
            {
                try
                {
                    // 设置改变后立即采集, 否则按间隔采集
                    string sites = ExtracterConfig.EnableRemindPersonalHouse + string.Join(",", ExtracterConfig.UserRemindSites);
                    if (ExtracterConfig.EnableRemindPersonalHouse && (sites != lastSites || DateTime.Now >= next))
                    {
                        lastSites = sites;
                        // next is set before the crawl, so the interval runs from the start of a
                        // crawl, and a crawl longer than Interval makes the next one due at once.
                        next = DateTime.Now + Interval;
                        CrawlOnce();
                    }
                }
                catch (Exception ex)
                {
                    RemindLogManager.Error("SpiderManager.Run error ", ex);
                }
                // The one-second poll sets how soon a settings change is noticed.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 采集一次: 读取每个选择的列表页, 再读取等待中的明细页
        /// </summary>
        public static void CrawlOnce()
        {
            lock (_crawlLock)
            {
                List<ListPage> pages = new List<ListPage>();
                foreach (string site in ExtracterConfig.UserRemindSites)
                {
                    // A site is "<subKey>-<kind>", split at the last hyphen; for example,
                    // "abc-def-sell" gives subKey "abc-def" and kind 1. With no hyphen or an
                    // unknown suffix, kind is -1 and the site is skipped.
                    int i = site.LastIndexOf('-');
                    int kind = i < 0 ? -1 : Array.IndexOf(_kindKeys, site.Substring(i + 1));
                    string subKey = site.Substring(0, Math.Max(i, 0));
                    // The same subKey is looked up in every website of the user's area, so one
                    // site entry can produce a page for each website that has it.
                    foreach (Website.Website web in WebsiteConfig.UserAreaWebsiteList)
                    {
                        WebsiteSub sub = web.SubList.Find(item => item.SubKey == subKey);
                        if (kind >= 0 && sub != null && sub.HasType((SpiderType)kind))
                        {
                            string url = sub.ListUrls[(SpiderType)kind];
                            // Reusing an existing ListPage with the same Url keeps its NewCount,
                            // LastCrawlTime and LastError.
                            pages.Add(ListPages.Find(item => item.Url == url) ?? new ListPage { Website = web, Sub = sub, SpiderType = (SpiderType)kind, Url = url });
                        }
                    }
                }
                // The list is replaced entirely, so pages of sites no longer selected are dropped
                // along with their counts.
                ListPages = pages;

                foreach (ListPage page in pages)
                {
                    CrawlListPage(page);
                }
                RemindHouseInfo info;
                // The queue is drained after the list pages, so houses found in this pass get
                // their details in the same pass.
                while (WaitCrawlInfopage.TryTake(out info))
                {
                    CrawlInfoPage(info);
                }
            }
        }

        private static void CrawlListPage(ListPage page)
        {
            try
            {
                // Items published before the configured window are skipped.
                DateTime within = ExtracterConfig.WithinTime.DateTime;
                foreach (RemindHouseInfo item in _spider.ParseListPage(Download(page.Url), page.Url))
                {
                    if (item.PublishTime < within)
                    {
                        continue;
                    }
                    bool isDeleted;
                    // A house the user deleted is not added again, because the lookup reports it
                    // through isDeleted.
                    RemindHouseInfo old = DataAccess.GetHouseInfoByUrl(item.PageURL, out isDeleted);
                    if (isDeleted)
                    {
                        continue;
                    }
                    if (old == null)
                    {
                        // Website, category and sub type come from the list page the item was
                        // found on and are set before saving.
                        item.ListpagerKey.WebsiteKey = page.Website.Key;
                        item.ListpagerKey.SpiderType = page.SpiderType;
                        item.SpiderWebsite = page.Website;
                        item.SubType = page.Sub.SubType;
                        DataAccess.AddHouseInfo(item);
                        // Queued here, so its detail page is read later in this same CrawlOnce.
                        WaitCrawlInfopage.Add(item);
                        page.NewCount++;
                        Raise(GetNewHouseDataHandler, item);
                    }
                    else if (item.PublishTime > old.PublishTime)
                    {
                        // A later publish time on a known URL counts as a repost: the stored house
                        // gets the new title and time, is marked refreshed and unread, and counts
                        // as new.
                        old.Title = item.Title;
                        old.PublishTime = item.PublishTime;
                        old.NewType = NewTypeEnum.Refresh;
                        old.IsRead = false;
                        DataAccess.RefreshHouseInfo(old);
                        page.NewCount++;
                        Raise(GetNewHouseDataHandler, old);
                    }
                }
                // Cleared only when the whole page is processed without an exception.
                page.LastError = null;
            }
            catch (Exception ex)
            {
                // An exception stops the rest of this page, but items handled before it stay
                // saved.
                page.LastError = ex.Message;
                RemindLogManager.Error("SpiderManager.CrawlListPage error " + page.Url, ex);
            }
            // Set after both success and failure.
            page.LastCrawlTime = HouseGlobal.SrvDateTime;
        }

        private static void CrawlInfoPage(RemindHouseInfo info)
        {
            try
            {
                _spider.ParseInfoPage(Download(info.PageURL), info);
                // If the download or parse throws, the house has already left the queue and stays
                // simple; in the code shown, only Start queues simple houses again.
                info.IsSimple = false;
                // Checked after parsing, because the contact details come from the detail page.
                if (BlackList.Exists(info))
                {
                    DataAccess.DeleteHouseInfo(info.HouseId);
                    Raise(GetDetailedInBlackListHandler, info);
                }
                else
                {
                    DataAccess.UpdateHouseDetail(info);
                    Raise(GetDetailedHouseInfoHandler, info);
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("SpiderManager.CrawlInfoPage error " + info.PageURL, ex);
            }
        }

        /// <summary>
        /// 删除房源, 不再读取其明细页
        /// </summary>
        public static void DeleteHouseInfo(RemindHouseInfo info)
        {
            // Taken off the queue so CrawlOnce does not read the details of a deleted house.
            WaitCrawlInfopage.Remove(info);
            DataAccess.DeleteHouseInfo(info.HouseId);
        }

        /// <summary>
        /// 从查看窗体中的网页抓取房源
        /// </summary>
        private static void GetHouseInfoFromBrowser(HouseViewForm form)
        {
            HouseListStatusObject status = form.Tag as HouseListStatusObject;
            SpiderType? spiderType = Zp365Spider.GetSpiderType(form.ViewUrl);
            // Stops with a message when the page has not loaded, the form has no list status, or
            // the URL's type is not recognized.
            if (form.Browser.Document == null || form.Browser.Document.Body == null || status == null || spiderType == null)
            {
                form.SetRemindText("网页还没有打开，请稍后再抓取");
                return;
            }
            // Body.Parent is the html element, so this is the page as the browser currently holds
            // it, not as it was downloaded.
            string html = form.Browser.Document.Body.Parent.OuterHtml;
            bool isDeleted;
            // A known URL updates the stored house; an unknown one becomes a new house with the
            // current time as its publish time.
            RemindHouseInfo info = DataAccess.GetHouseInfoByUrl(form.ViewUrl, out isDeleted) ?? new RemindHouseInfo { PageURL = form.ViewUrl, PublishTime = HouseGlobal.SrvDateTime };
            info.ListpagerKey.WebsiteKey = status.CurrentUrl.WebSite.EnName;
            info.ListpagerKey.SpiderType = spiderType.Value;
            _spider.ParseInfoPage(html, info);
            info.IsSimple = false;
            // HouseId 0 marks a house that is not yet in the database.
            if (info.HouseId == 0)
            {
                DataAccess.AddHouseInfo(info);
            }
            else
            {
                DataAccess.UpdateHouseDetail(info);
            }
            form.SetRemindText("已抓取: " + info.Title);
        }

        /// <summary>
        /// Reads the whole body as UTF-8 whatever charset the response declares, with a 20-second
        /// timeout; request errors throw to the caller, which logs them.
        /// </summary>
        internal static string Download(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 20000;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Catches handler exceptions so a failing subscriber cannot stop the crawl; handlers run
        /// on the crawl thread.
        /// </summary>
        private static void Raise(Action<RemindHouseInfo> handler, RemindHouseInfo info)
        {
            try
            {
                if (handler != null)
                {
                    handler(info);
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("SpiderManager event error ", ex);
            }
        }
    }
}
