/*
 * Edits the personal-listing reminder form and presses OK or Cancel. After OK it reloads
 * ExtracterConfig from its file and checks the saved list pages, keywords and time span, then
 * checks what a reopened form shows. After Cancel it checks that no config file exists.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Gipmis.Client.Controls;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI;
using Xunit;
using static WebInfoExtracter.Tests.UiDriver;

namespace WebInfoExtracter.Tests
{
    public class PersonalHouseRemindCfgFormTests
    {
        public PersonalHouseRemindCfgFormTests()
        {
            TestEnv.Reset();
        }

        /// <summary>
        /// Ticks or clears a check box cell as a click on it does.
        /// </summary>
        private static void Click(DataGridView grid, int row, int column, bool value)
        {
            // The cell value is set first, then the grid's protected click handler is raised
            // through reflection, so the form's handler reads the new value.
            grid.Rows[row].Cells[column].Value = value;
            typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellEventArgs(column, row) });
        }

        private static bool Ticked(DataGridView grid, int row, string column)
        {
            // EditedFormattedValue also reflects edits the grid has not yet committed.
            return grid.Rows[row].Cells[column].EditedFormattedValue.ToString() == "True";
        }

        [Fact]
        public void Ok_SavesTheTickedListPagesAndSettings_AndReopeningShowsThem()
        {
            using (PersonalHouseRemindCfgForm form = new PersonalHouseRemindCfgForm())
            {
                form.Show();
                DataGridView shops = Find<DataGridView>(form, "dgv_Website_商铺");
                // Ticks column 5 in shop row 0 and home row 1, and clears column 1 in home row 0.
                Click(shops, 0, 5, true);
                DataGridView homes = Find<DataGridView>(form, "dgv_Website_住宅");
                Click(homes, 1, 5, true);
                Click(homes, 0, 1, false);
                // The blank line and the trailing space are expected to disappear: the saved
                // keywords are just the two words.
                Find<TextBox>(form, "textBox_Keywords").Text = "学区房\r\n\r\n地铁 ";
                Find<NumericTextBox>(form, "txtWithinTime").Text = "12";
                Find<RadioButton>(form, "radioBut_WithInTimeOfHour").Checked = true;

                Find<Button>(form, "but_OK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            // Reloading from the file means the assertions check what OK wrote, not what is still
            // held in memory.
            ExtracterConfig.Load();
            Assert.True(ExtracterConfig.EnableRemindPersonalHouse);
            Assert.Equal(new[] { "zp365_zz-sell", "zp365_zz-tohire", "zp365_zz-tobuy", "zp365_sp-rent", "zp365_sp-sell" }, ExtracterConfig.UserRemindSites);
            Assert.Equal(new[] { "学区房", "地铁" }, ExtracterConfig.Keywords);
            Assert.Equal(12, ExtracterConfig.WithinTime.Value);
            Assert.Equal(WithinTimeUnit.Hours, ExtracterConfig.WithinTime.Unit);

            using (PersonalHouseRemindCfgForm form = new PersonalHouseRemindCfgForm())
            {
                form.Show();
                DataGridView shops = Find<DataGridView>(form, "dgv_Website_商铺");
                Assert.True(Ticked(shops, 1, "Col_商铺_Rent"));
                Assert.False(Ticked(shops, 1, "Col_商铺_ToHire"));
                // On the shop row the ToHire cell is expected to be read-only as well as unticked.
                Assert.True(shops.Rows[1].Cells["Col_商铺_ToHire"].ReadOnly);
                DataGridView homes = Find<DataGridView>(form, "dgv_Website_住宅");
                Assert.False(Ticked(homes, 1, "Col_住宅_Rent"));
                Assert.True(Ticked(homes, 1, "Col_住宅_ToBuy"));
                Assert.False(homes.Columns["Col_住宅_WebsiteSubKey"].Visible);
            }
        }

        [Fact]
        public void Cancel_SavesNothing()
        {
            using (PersonalHouseRemindCfgForm form = new PersonalHouseRemindCfgForm())
            {
                form.Show();
                Click(Find<DataGridView>(form, "dgv_Website_商铺"), 0, 5, true);
                Find<Button>(form, "but_Cancel").PerformClick();
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
            }
            // Cancel must not write the config file at all.
            Assert.False(File.Exists(ExtracterConfig.ConfigPath));
        }
    }
}
