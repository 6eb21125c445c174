/*
 * Runs the export form end to end and reads the HTML file it writes. The constructor seeds five
 * listings of three kinds, dated now, one hour, two days and ten days back, so a time span decides
 * which ones appear. Export answers the save dialog with a new temp path, clicks submit and pumps
 * the message loop until the schedule label reports completion.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Gipmis.Client.Controls;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI;
using Xunit;
using static WebInfoExtracter.Tests.UiDriver;

namespace WebInfoExtracter.Tests
{
    public class ExportExcelFormTests
    {
        public ExportExcelFormTests()
        {
            TestEnv.Reset();
            // One shared `now` keeps the listing offsets exact relative to each other.
            DateTime now = DateTime.Now;
            TestEnv.AddHouse(SpiderType.Rent, "rent-now", now);
            TestEnv.AddHouse(SpiderType.Rent, "rent-2days", now.AddDays(-2));
            TestEnv.AddHouse(SpiderType.Rent, "rent-10days", now.AddDays(-10));
            TestEnv.AddHouse(SpiderType.Sell, "sell-1hour", now.AddHours(-1));
            TestEnv.AddHouse(SpiderType.ToHire, "tohire-now", now);
        }

        /// <summary>
        /// Chooses the file and submits, then waits for the export to finish.
        /// </summary>
        private static string Export(ExportExcelForm form)
        {
            // A new GUID in each name means no file left by an earlier run can satisfy the read.
            string path = Path.Combine(Path.GetTempPath(), "export_" + Guid.NewGuid().ToString("N") + ".html");
            using (AnswerDialogs(path))
            {
                Find<Button>(form, "but_SelectSaveDirectory").PerformClick();
            }
            Find<Button>(form, "but_Submit").PerformClick();
            // At most 200 rounds of 20 ms, about 4 seconds. DoEvents lets queued UI work run, so
            // the label can change while the loop waits.
            for (int i = 0; i < 200 && Find<Label>(form, "lab_Schedule").Text != "房源已导出"; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.Equal("房源已导出", Find<Label>(form, "lab_Schedule").Text);
            return File.ReadAllText(path);
        }

        [Fact]
        public void PresetSpan_ExportsTheChosenKindsWithinIt_AndCountsThem()
        {
            using (ExportExcelForm form = new ExportExcelForm())
            {
                form.Init();
                form.Show();
                Find<CheckBox>(form, "cbox_ToHire").Checked = false;
                Find<CheckBox>(form, "cbox_ToBuy").Checked = false;
                // With preset index 1, the test expects the 2-day-old listing to be kept and the
                // 10-day-old one to be left out.
                Find<ComboBox>(form, "cbTimes").SelectedIndex = 1;
                // Submitting before a file is chosen, with no dialog answer given, must leave the
                // schedule label at its starting text.
                using (AnswerDialogs())
                {
                    Find<Button>(form, "but_Submit").PerformClick();
                }
                Assert.Equal("未开始", Find<Label>(form, "lab_Schedule").Text);

                string html = Export(form);

                Assert.Contains("rent-now", html);
                Assert.Contains("rent-2days", html);
                Assert.Contains("sell-1hour", html);
                Assert.DoesNotContain("rent-10days", html);
                Assert.DoesNotContain("tohire-now", html);
                // ToHire and ToBuy are unticked, so only the rent and sell labels are checked: two
                // rent listings and one sell listing fall inside the span.
                Assert.Equal("出租：2/2", Find<Label>(form, "lab_Schedule_Rent").Text);
                Assert.Equal("出售：1/1", Find<Label>(form, "lab_Schedule_Sell").Text);
            }
        }

        [Fact]
        public void CustomSpanInHours_ExportsOnlyWhatIsThatNew()
        {
            using (ExportExcelForm form = new ExportExcelForm())
            {
                form.Init();
                form.Show();
                // Index 0 switches to the custom span read from txtDays. With 5 hours, the
                // listings from now and from an hour ago are kept and the 2-day-old one is
                // dropped.
                Find<ComboBox>(form, "cbTimes").SelectedIndex = 0;
                Find<NumericTextBox>(form, "txtDays").Text = "5";
                Find<RadioButton>(form, "radioBut_WithInTimeOfHour").Checked = true;

                string html = Export(form);

                Assert.Contains("rent-now", html);
                Assert.Contains("sell-1hour", html);
                Assert.Contains("tohire-now", html);
                Assert.DoesNotContain("rent-2days", html);
            }
        }
    }
}
