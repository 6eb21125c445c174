/*
 * Opens the site-selection form. It checks which sites are offered for each sub-type, both for
 * selling and after SetRent, and how the crawl-by-URL box handles each kind of URL.
 */
using System.Linq;
using System.Windows.Forms;
using HouseClient;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI;
using Xunit;
using static WebInfoExtracter.Tests.UiDriver;

namespace WebInfoExtracter.Tests
{
    public class SelectHouseListTests
    {
        private static RadioButton[] Sites(SelectHouseList form)
        {
            return Find<ScrollPanel>(form, "scrollPanel").Controls.OfType<RadioButton>().ToArray();
        }

        [Theory]
        [InlineData(HouseDataSubType.商铺, true)]
        [InlineData(HouseDataSubType.仓库, false)]
        public void SellAndRent_ListTheSiteOnlyForTheCategoriesItsExpTypeHas(HouseDataSubType subType, bool listed)
        {
            using (SelectHouseList form = new SelectHouseList { SubType = subType })
            {
                form.Show();
                Assert.Equal(listed ? new[] { "zp365房产网(出售)" } : new string[0], Sites(form).Select(b => b.Text));
                // SetRent changes the offered sites on the same open form from sell to rent.
                form.SetRent();
                Assert.Equal(listed ? new[] { "zp365房产网(出租)" } : new string[0], Sites(form).Select(b => b.Text));
            }
        }

        [Fact]
        public void CrawlUrl_RejectsAnEmptyOrForeignUrl_AndOpensTheViewForAMatchingOne()
        {
            using (SelectHouseList form = new SelectHouseList())
            {
                form.Show();
                // Selects the single offered site, which is the sell entry in this default state.
                Sites(form).Single().PerformClick();
                // Rejected in turn: an empty URL, a rent URL while the sell site is selected, and
                // a URL on another host. Each leaves the form open.
                foreach (string url in new[] { "", TestEnv.Site + "rent/1001.html", "http://example.com/sell/2001.html" })
                {
                    Find<TextBox>(form, "textBox_url").Text = url;
                    Find<Button>(form, "button_CrawlUrl").PerformClick();
                    Assert.True(form.Visible);
                }
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is HouseViewForm && f.Visible);

                Find<TextBox>(form, "textBox_url").Text = TestEnv.Site + "sell/2001.html";
                Find<Button>(form, "button_CrawlUrl").PerformClick();

                // A matching URL hides this form and opens a HouseViewForm on that URL with a
                // capture handler attached.
                Assert.False(form.Visible);
                HouseViewForm view = Application.OpenForms.OfType<HouseViewForm>().Last();
                Assert.Equal(TestEnv.Site + "sell/2001.html", view.ViewUrl);
                Assert.NotNull(view.CaptureEventHandler);
                view.Close();
            }
        }
    }
}
