/*
 * Runs SpiderManager crawls against the local test site and records the listing file names it
 * reports through three static events: new listing, details fetched, and blacklisted. The
 * constructor resets the environment, starts the site, selects the 住宅 rent and sell list pages and
 * subscribes. Dispose unsubscribes and stops the site. Stored reads the saved listings of one kind
 * ordered by URL. The last test runs the program as a separate process and waits for it to collect
 * listings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.SpiderControl;
using HouseClient.WebInfoExtracter.UI.HouseList;
using Xunit;

namespace WebInfoExtracter.Tests
{
    /// <summary>
    /// Crawls of the stand-in website (stubs/zp365) with its 住宅 rent and sell pages selected.
    /// </summary>
    public class SpiderTests : IDisposable
    {
        /// <summary>
        /// Each list holds page file names without extension, such as "1001".
        /// </summary>
        private readonly List<string> _new = new List<string>();
        private readonly List<string> _detailed = new List<string>();
        private readonly List<string> _blacklisted = new List<string>();

        public SpiderTests()
        {
            TestEnv.Reset();
            TestEnv.StartSite();
            ExtracterConfig.EnableRemindPersonalHouse = true;
            ExtracterConfig.UserRemindSites = new List<string> { "zp365_zz-rent", "zp365_zz-sell" };
            SpiderManager.GetNewHouseDataHandler += OnNew;
            SpiderManager.GetDetailedHouseInfoHandler += OnDetailed;
            SpiderManager.GetDetailedInBlackListHandler += OnBlacklisted;
        }

        public void Dispose()
        {
            // The events are static, so unsubscribing keeps later tests' crawls from adding to
            // this finished instance.
            SpiderManager.GetNewHouseDataHandler -= OnNew;
            SpiderManager.GetDetailedHouseInfoHandler -= OnDetailed;
            SpiderManager.GetDetailedInBlackListHandler -= OnBlacklisted;
            TestEnv.StopSite();
        }

        private void OnNew(RemindHouseInfo info) { _new.Add(Path.GetFileNameWithoutExtension(info.PageURL)); }
        private void OnDetailed(RemindHouseInfo info) { _detailed.Add(Path.GetFileNameWithoutExtension(info.PageURL)); }
        private void OnBlacklisted(RemindHouseInfo info) { _blacklisted.Add(Path.GetFileNameWithoutExtension(info.PageURL)); }

        internal static List<RemindHouseInfo> Stored(SpiderType type)
        {
            SearchArgs args = new SearchArgs();
            args.ReSetSpiderType(type);
            return DataAccess.GetHouseInfoList(args).OrderBy(h => h.PageURL).ToList();
        }

        [Fact]
        public void Crawl_StoresNewListingsWithTheirDetails_AndDeletesABlacklistedOne()
        {
            // The test expects listing 1003 to carry this number, so it is reported as blacklisted
            // instead of detailed and is not stored.
            BlackList.Add("13700000000");

            SpiderManager.CrawlOnce();

            Assert.Equal(new[] { "1001", "1002", "1003", "2001", "2002" }, _new.OrderBy(s => s));
            // Every new listing except 1003 gets its details fetched.
            Assert.Equal(new[] { "1001", "1002", "2001", "2002" }, _detailed.OrderBy(s => s));
            Assert.Equal(new[] { "1003" }, _blacklisted);
            List<RemindHouseInfo> rent = Stored(SpiderType.Rent);
            Assert.Equal(new[] { TestEnv.Site + "rent/1001.html", TestEnv.Site + "rent/1002.html" }, rent.Select(h => h.PageURL));
            Assert.All(rent, h => Assert.False(h.IsSimple || h.IsRead));
            Assert.Equal("东街口 二室一厅 精装修出租", rent[0].Title);
            Assert.Equal("王先生", rent[0].Contacter);
            Assert.Equal("13805951001", rent[0].ContacterTelNO);
            Assert.Equal(1500, rent[0].Price);
            Assert.Equal(75, rent[0].Area);
            Assert.Equal(2, rent[0].Rooms);
            Assert.Equal(5, rent[0].Floor);
            Assert.Equal("鲤城区东街口", rent[0].Address);
            Assert.Equal(HouseDataSubType.住宅, rent[0].SubType);
            // A relative time on the list page, such as "今天 09:30", is expected to become that
            // time today.
            Assert.Equal(DateTime.Today.AddHours(9).AddMinutes(30), rent[0].PublishTime);
            Assert.Equal("", rent[1].ContacterTelNO);
            // Listing 1002 shows its phone number only as an image, so the text is empty and the
            // image URL is kept.
            Assert.Equal(TestEnv.Site + "tel/1002.png", rent[1].ContacterTelNOImgUrl);
            Assert.Equal(2, Stored(SpiderType.Sell).Count);
            // ToHire list pages are not selected, so nothing of that kind is stored.
            Assert.Empty(Stored(SpiderType.ToHire));
        }

        [Fact]
        public void SecondCrawl_BringsARepublishedListingBackAsRefreshAndUnread_ButNotADeletedOne()
        {
            SpiderManager.CrawlOnce();
            List<RemindHouseInfo> rent = Stored(SpiderType.Rent);
            SpiderManager.DeleteHouseInfo(rent.Single(h => h.PageURL.EndsWith("1001.html")));
            DataAccess.MarkPageAsReadByHouseId(rent.Single(h => h.PageURL.EndsWith("1002.html")));
            string listPage = Path.Combine(TestEnv.SiteFolder, "zz", "rent.html");
            // Both rent listings get a later time: 1002 moves from 08:10 to 08:50 and 1001 from
            // 09:30 to 09:45. Only 1002, which is still stored, should come back as new.
            File.WriteAllText(listPage, File.ReadAllText(listPage).Replace("今天 08:10", "今天 08:50").Replace("今天 09:30", "今天 09:45"));
            _new.Clear();

            SpiderManager.CrawlOnce();

            Assert.Equal(new[] { "1002" }, _new);
            RemindHouseInfo refreshed = Stored(SpiderType.Rent).Single(h => h.PageURL.EndsWith("1002.html"));
            Assert.Equal(NewTypeEnum.Refresh, refreshed.NewType);
            Assert.False(refreshed.IsRead);
            // The refreshed listing takes the new publish time from the list page.
            Assert.Equal(DateTime.Today.AddHours(8).AddMinutes(50), refreshed.PublishTime);
            Assert.DoesNotContain(Stored(SpiderType.Rent), h => h.PageURL.EndsWith("1001.html"));
        }

        [Fact]
        public void Start_CollectsTheSelectedListPagesInTheBackground()
        {
            // Saving writes the selections to the config file so the separate program reads the
            // same list pages.
            ExtracterConfig.Save();
            BlackList.Add("13700000000");
            // Starts the assembly that holds DataAccess under mono as its own process and lets it
            // crawl in the background.
            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(DataAccess).Assembly.Location + "\"") { UseShellExecute = false }))
            {
                try
                {
                    // Polls every 100 ms, at most about 30 seconds, until four listings have their
                    // details stored.
                    for (int i = 0; i < 300 && Stored(SpiderType.Rent).Concat(Stored(SpiderType.Sell)).Count(h => !h.IsSimple) < 4; i++)
                    {
                        Thread.Sleep(100);
                    }
                }
                finally
                {
                    // Killing the process in finally makes sure it never outlives the test, even
                    // when an assertion or wait fails.
                    program.Kill();
                    program.WaitForExit();
                }
            }

            Assert.Equal(new[] { TestEnv.Site + "rent/1001.html", TestEnv.Site + "rent/1002.html" }, Stored(SpiderType.Rent).Where(h => !h.IsSimple).Select(h => h.PageURL));
            Assert.Equal(2, Stored(SpiderType.Sell).Count(h => !h.IsSimple));
            // The log file must not mention SpiderManager after the run.
            Assert.DoesNotContain("SpiderManager", File.ReadAllText(RemindLogManager.LogPath));
        }
    }
}
