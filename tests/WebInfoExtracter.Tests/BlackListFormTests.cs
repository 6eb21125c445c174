/*
 * Drives the blacklist form through its own text box and buttons, then checks that the grid, the
 * count label, the stored blacklist and BlackList.Exists all agree. Add types a number and clicks
 * save. Numbers reads the grid's number column in sorted order. The export and import test answers
 * the file dialogs through UiDriver.AnswerDialogs.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI;
using Xunit;
using static WebInfoExtracter.Tests.UiDriver;

namespace WebInfoExtracter.Tests
{
    public class BlackListFormTests
    {
        public BlackListFormTests()
        {
            // xUnit builds a new instance for each test, so every fact starts from a reset
            // environment.
            TestEnv.Reset();
        }

        private static void Add(BlackListForm form, string telNO)
        {
            Find<TextBox>(form, "textBox_TelNO").Text = telNO;
            Find<Button>(form, "but_Save").PerformClick();
        }

        private static string[] Numbers(BlackListForm form)
        {
            // Sorting makes the comparison independent of the order in which the grid shows its
            // rows.
            return Find<DataGridView>(form, "dgv_BlackList").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["dgv_BlackList_Col_TelNO"].Value).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void AddSearchAndDelete_ThroughTheButtons_KeepStoreGridAndCountInStep()
        {
            using (BlackListForm form = new BlackListForm())
            {
                form.Show();
                Add(form, "13800000001");
                Add(form, "13800000002");
                Assert.Equal("黑名单中共有 2 个电话号", Find<Label>(form, "lab_Msg").Text);

                DataGridView grid = Find<DataGridView>(form, "dgv_BlackList");
                // With the selection cleared first, the single selected row asserted below can
                // only come from the search.
                grid.ClearSelection();
                Find<TextBox>(form, "textBox_TelNO").Text = "13800000001";
                Find<Button>(form, "but_Search").PerformClick();
                Assert.Equal("13800000001", grid.SelectedRows.Cast<DataGridViewRow>().Single().Cells["dgv_BlackList_Col_TelNO"].Value);

                // Only the row for 13800000002 gets its check box ticked, so delete removes that
                // number and keeps 13800000001.
                grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["dgv_BlackList_Col_TelNO"].Value == "13800000002").Cells["dgv_BlackList_Col_CBox"].Value = true;
                Find<Button>(form, "but_Delete").PerformClick();

                Assert.Equal(new[] { "13800000001" }, Numbers(form));
                Assert.Equal("黑名单中共有 1 个电话号", Find<Label>(form, "lab_Msg").Text);
                Assert.Equal(new[] { "13800000001" }, DataAccess.GetAllBlackList().Keys.ToArray());
                Assert.True(BlackList.Exists(new RemindHouseInfo { ContacterTelNO = "13800000001" }));
                Assert.False(BlackList.Exists(new RemindHouseInfo { ContacterTelNO = "13800000002" }));
            }
        }

        [Fact]
        public void Export_WritesAFreshFile_AndImport_TakesOnlyTheNumbers()
        {
            string exportPath = Path.Combine(Path.GetTempPath(), "blacklist_export.blist");
            // The export file already holds another number, so the later read shows that export
            // replaced the content rather than appending to it.
            File.WriteAllText(exportPath, "13999999999\n");
            string importPath = Path.Combine(Path.GetTempPath(), "blacklist_import.blist");
            // The import file mixes a blank line and the non-number "abc" with two numbers, and
            // only the two numbers are expected to be added.
            File.WriteAllText(importPath, "13800000003\n\nabc\n13800000004\n");
            using (BlackListForm form = new BlackListForm())
            {
                form.Show();
                Add(form, "13800000001");
                // The two paths are listed in the order the buttons are clicked below: the
                // export's file first, then the import's.
                using (AnswerDialogs(exportPath, importPath))
                {
                    Find<Button>(form, "but_Export").PerformClick();
                    Find<Button>(form, "but_Import").PerformClick();
                }

                Assert.Equal(new[] { "13800000001" }, File.ReadAllLines(exportPath));
                // One number added by hand plus two imported gives three, which the label repeats.
                Assert.Equal(new[] { "13800000001", "13800000003", "13800000004" }, Numbers(form));
                Assert.Equal("黑名单中共有 3 个电话号", Find<Label>(form, "lab_Msg").Text);
            }
        }
    }
}
