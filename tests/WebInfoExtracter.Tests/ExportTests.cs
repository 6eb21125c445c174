/*
 * Calls ExportHtmlPage.ExportHtml directly on a hand-built map from listing kind to ExportProcess,
 * with no form or database involved, and checks the HTML it returns. House makes a minimal listing
 * with an id, kind, title and site name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI;
using Xunit;

namespace WebInfoExtracter.Tests
{
    public class ExportTests
    {
        private static RemindHouseInfo House(int id, SpiderType type, string title)
        {
            RemindHouseInfo info = new RemindHouseInfo { HouseId = id, Title = title, PageURL = "http://x/" + id, PublishTime = DateTime.Now, Contacter = "王先生" };
            info.ListpagerKey.SpiderType = type;
            info.SpiderWebsite = new HouseClient.WebInfoExtracter.Website.Website { WebsiteName = "网站" };
            return info;
        }

        [Fact]
        public void ExportHtml_CountsKindsEncodesListingsAndShowsPhoneImageOrText()
        {
            RemindHouseInfo withImage = House(1, SpiderType.Rent, "<b>二室&一厅</b>");
            withImage.ContacterTelNOImgUrl = "http://x/tel.png";
            withImage.ContacterTelNO = "13800000001";
            RemindHouseInfo withText = House(2, SpiderType.Rent, "三室");
            withText.ContacterTelNO = "13800000002";
            var dic = new Dictionary<SpiderType, ExportProcess>
            {
                { SpiderType.Rent, new ExportProcess { RemindHouseInfoList = new List<RemindHouseInfo> { withImage, withText } } },
                { SpiderType.Sell, new ExportProcess { RemindHouseInfoList = new List<RemindHouseInfo> { House(3, SpiderType.Sell, "店面") } } },
            };
            var done = new List<SpiderType>();
            // Each kind is recorded once per listing it exports. The expected "Rent,Rent,Sell"
            // matches two rent listings and one sell listing.
            ExportHtmlPage.ExportItemOverHandler = done.Add;

            string html = ExportHtmlPage.ExportHtml(dic);

            Assert.Contains("出租[2]", html);
            Assert.Contains("出售[1]", html);
            // ToHire is absent from the map, yet its heading must still appear with a zero count.
            Assert.Contains("求租[0]", html);
            Assert.Contains(WebUtility.HtmlEncode("<b>二室&一厅</b>"), html);
            // The title's markup must appear encoded and never as raw tags.
            Assert.DoesNotContain("<b>二室", html);
            Assert.Contains("<img src=\"http://x/tel.png\"", html);
            // When an image URL is set, the image is shown and the number text is left out.
            Assert.DoesNotContain("13800000001", html);
            Assert.Contains("color:red;\">13800000002</font>", html);
            Assert.Equal("Rent,Rent,Sell", string.Join(",", done.Select(t => t == SpiderType.Rent ? "Rent" : "Sell")));
        }
    }
}
