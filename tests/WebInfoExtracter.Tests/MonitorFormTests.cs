/*
 * Runs one crawl of the local test site with three list pages selected, then opens the monitor
 * form. It sorts the list-page view by its new-count column and checks each row's kind, URL, time
 * and error cells.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.SpiderControl;
using HouseClient.WebInfoExtracter.UI;
using Xunit;
using static WebInfoExtracter.Tests.UiDriver;

namespace WebInfoExtracter.Tests
{
    public class MonitorFormTests : IDisposable
    {
        public MonitorFormTests()
        {
            TestEnv.Reset();
            // The local site is started for each test and stopped again in Dispose.
            TestEnv.StartSite();
        }

        public void Dispose()
        {
            TestEnv.StopSite();
        }

        [Fact]
        public void AfterACrawl_ListsEachListPageWithItsCounts_SortedByTheNewCountHeader()
        {
            ExtracterConfig.EnableRemindPersonalHouse = true;
            ExtracterConfig.UserRemindSites = new List<string> { "zp365_zz-rent", "zp365_zz-sell", "zp365_sp-rent" };
            SpiderManager.CrawlOnce();

            using (MonitorForm form = new MonitorForm())
            {
                form.Show();
                ListView list = Find<ListView>(form, "listView_ListPage");
                // One click on column 5 sorts ascending, so the counts read 1, 2, 3.
                ListViewColumnSorterTests.ClickHeader(list, 5);

                Assert.Equal(new[] { "1", "2", "3" }, ListViewColumnSorterTests.Column(list, 5));
                // The URL, category and kind columns follow the same row order as the sorted
                // counts.
                Assert.Equal(new[] { TestEnv.Site + "sp/rent.html", TestEnv.Site + "zz/sell.html", TestEnv.Site + "zz/rent.html" }, ListViewColumnSorterTests.Column(list, 3));
                Assert.Equal(new[] { "商铺", "住宅", "住宅" }, ListViewColumnSorterTests.Column(list, 1));
                Assert.Equal(new[] { "出租房源", "出售房源", "出租房源" }, ListViewColumnSorterTests.Column(list, 2));
                Assert.All(ListViewColumnSorterTests.Column(list, 4), time => Assert.NotEqual("", time));
                // No list page may report an error.
                Assert.All(ListViewColumnSorterTests.Column(list, 6), error => Assert.Equal("", error));
            }
        }
    }
}
