/*
 * Queries stored listings through SearchArgs and checks each filter in turn: listing kind,
 * keyword, preset and custom ranges, and paging. It then renders the kind, filter and pager HTML
 * the list page binds to by name, index and id. Finally it checks that keyword highlighting
 * encodes text before it adds the highlight tags. Each test resets the environment first.
 */
using System;
using System.Linq;
using System.Net;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Extracter_Bll;
using HouseClient.WebInfoExtracter.UI.HouseList;
using Xunit;

namespace WebInfoExtracter.Tests
{
    public class SearchArgsTests
    {
        public SearchArgsTests()
        {
            TestEnv.Reset();
        }

        private static string[] Titles(SearchArgs args)
        {
            return DataAccess.GetHouseInfoList(args).Select(h => h.Title).ToArray();
        }

        [Fact]
        public void GetHouseInfoList_AppliesKindKeywordLinkCustomRangeAndPaging()
        {
            DateTime now = DateTime.Now;
            // Three rent listings a minute apart and one sell listing. The expected order r1, r2,
            // r3 is newest first.
            TestEnv.AddHouse(SpiderType.Rent, "r1 学区", now.AddMinutes(-1), price: 800, area: 50, address: "东街");
            TestEnv.AddHouse(SpiderType.Rent, "r2", now.AddMinutes(-2), price: 1200, area: 75, address: "学区 西街");
            TestEnv.AddHouse(SpiderType.Rent, "r3", now.AddMinutes(-3), price: 900, area: 90, address: "北街");
            TestEnv.AddHouse(SpiderType.Sell, "s1 学区", now, price: 120, area: 75);
            SearchArgs args = new SearchArgs();
            args.ReSetSpiderType(SpiderType.Rent);

            Assert.Equal(new[] { "r1 学区", "r2", "r3" }, Titles(args));

            args.HouseArgs.Keyword = "学区";
            // The keyword matches r1 by its title and r2 by its address.
            Assert.Equal(new[] { "r1 学区", "r2" }, Titles(args));
            args.HouseArgs.Keyword = string.Empty;

            args.HouseArgs.SetIndex("HouseOfRentPriceArgs", 2);
            // Preset index 2 on the rent price keeps the 800 and 900 listings and drops the 1200
            // one.
            Assert.Equal(new[] { "r1 学区", "r3" }, Titles(args));

            // The custom range 1000 to 1200 keeps only the 1200 listing, so the upper bound counts
            // as inside.
            args.HouseArgs.SetCustomValue("HouseOfRentPriceArgs", 1000, 1200);
            Assert.Equal(new[] { "r2" }, Titles(args));
            // Index 0 clears the price filter before the next step.
            args.HouseArgs.SetIndex("HouseOfRentPriceArgs", 0);

            // A lower bound of 60 with an upper bound of 0 keeps the 75 and 90 listings, so a zero
            // upper bound leaves the range open.
            args.HouseArgs.SetCustomValue("HouseOfAreaArgs", 60, 0);
            Assert.Equal(new[] { "r2", "r3" }, Titles(args));
            args.HouseArgs.SetIndex("HouseOfAreaArgs", 0);

            args.PagerArgs.PageSize = 2;
            // Page 2 with page size 2 over three records holds only the third listing. RecordCount
            // is filled in by the query.
            args.PagerArgs.PageIndex = 2;
            Assert.Equal(new[] { "r3" }, Titles(args));
            Assert.Equal(3, args.PagerArgs.RecordCount);
            args.ReSetSpiderType(SpiderType.Sell);
            // Changing the kind sends paging back to page 1.
            Assert.Equal(1, args.PagerArgs.PageIndex);
            Assert.Equal(new[] { "s1 学区" }, Titles(args));
        }

        [Fact]
        public void ToHtml_CarriesTheNamesAndIdsTheListPageBindsTo()
        {
            TestEnv.AddHouse(SpiderType.Sell, "s1", DateTime.Now);
            // Reinitialising the unread counts makes the new sell listing show as [1] next to its
            // kind.
            UnreadHouse.ReInit();
            SearchArgs args = new SearchArgs();
            args.ReSetSpiderType(SpiderType.Sell);
            // With 45 records, the pager is expected to link up to page 3 and no further.
            args.PagerArgs.RecordCount = 45;

            string kinds = args.SpiderTypeArgs.ToHtml();
            Assert.Contains("<a name=\"HouseOfSpiderTypeArgs\" index=\"3\">求购<span id=\"span_SpiderTypeArgs_3\">[0]</span></a>", kinds);
            // The selected kind (index 1) carries the highlight style.
            Assert.Contains("index=\"1\" style=\"color:#eb6100;font-weight:bold;\">出售<span id=\"span_SpiderTypeArgs_1\">[1]</span>", kinds);
            Assert.Equal(SpiderType.ToHire, SpiderTypeArgs.GetSpiderType(2));

            string filters = args.HouseArgs.ToHtml();
            Assert.Contains("name=\"HouseOfSellPriceArgs\" index=\"0\"", filters);
            // A sell search shows the sell price filter and leaves out the rent one.
            Assert.DoesNotContain("HouseOfRentPriceArgs", filters);
            foreach (string name in new[] { "HouseOfSellPriceArgs", "HouseOfAreaArgs", "HouseOfFloorArgs" })
            {
                Assert.Contains("id=\"" + HouseArgs.GetCustomSInputId(name) + "\"", filters);
                Assert.Contains("id=\"" + HouseArgs.GetCustomEInputId(name) + "\"", filters);
                Assert.Contains("<input type=\"button\" class=\"smit\" name=\"" + name + "\"", filters);
            }
            foreach (string name in new[] { "HouseOfTypeArgs", "HouseOfSubTypeArgs", "HouseOfWebsiteArgs", "HouseOfStatusArgs" })
            {
                Assert.Contains("<a name=\"" + name + "\" index=\"1\">", filters);
            }

            string pager = args.PagerArgs.ToHtml();
            Assert.Contains("<a name=\"Pager\" pageindex=\"3\">3</a>", pager);
            Assert.DoesNotContain("pageindex=\"4\"", pager);
        }

        [Fact]
        public void KeywordEx_HighlightsTheKeywordAfterEncoding()
        {
            RemindHouseInfo info = new RemindHouseInfo { Title = "<学区>房 学区", Address = "学区路" };
            info.CreateKeywordEx("学区");
            // The title is encoded piece by piece, so its own angle brackets are escaped while the
            // highlight font tags stay as markup. Both occurrences of the keyword are highlighted.
            Assert.Equal(WebUtility.HtmlEncode("<") + "<font color=\"red\">" + WebUtility.HtmlEncode("学区") + "</font>" + WebUtility.HtmlEncode(">房 ") + "<font color=\"red\">" + WebUtility.HtmlEncode("学区") + "</font>", info.KeywordEx.TitleHTML);
            Assert.StartsWith("<font color=\"red\">", info.KeywordEx.AddressHTML);
        }
    }
}
