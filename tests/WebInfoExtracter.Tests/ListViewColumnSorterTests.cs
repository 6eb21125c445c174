/*
 * Checks ListViewColumnSorter on a two-column list. ClickHeader calls the protected OnColumnClick
 * through reflection, which raises ColumnClick the way a header click does. Column reads one
 * sub-item column in display order. MonitorFormTests reuses both helpers.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter.UI;
using Xunit;

namespace WebInfoExtracter.Tests
{
    public class ListViewColumnSorterTests
    {
        internal static void ClickHeader(ListView listView, int column)
        {
            typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(listView, new object[] { new ColumnClickEventArgs(column) });
        }

        internal static string[] Column(ListView listView, int column)
        {
            return listView.Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void IntegerColumn_SortsEmptyFirstNumbersByValueTextLast_AndSecondClickReverses()
        {
            using (Form form = new Form())
            {
                ListView listView = new ListView { View = View.Details };
                form.Controls.Add(listView);
                form.Show();
                listView.Columns.Add("name");
                listView.Columns.Add("count");
                foreach (string value in new[] { "abc", "10", "", "9" })
                {
                    listView.Items.Add(new ListViewItem(new[] { "row" + value, value }));
                }
                // No reference to the sorter is kept; the test relies on it acting through the
                // list view it was given. The second column is typed Integer.
                new ListViewColumnSorter(listView, ListViewColumnSorter.ColumnType.String, ListViewColumnSorter.ColumnType.Integer);

                ClickHeader(listView, 1);
                // Ascending order puts the empty cell first, then numbers by value (9 before 10,
                // unlike text order), then the non-numeric text last.
                Assert.Equal(new[] { "", "9", "10", "abc" }, Column(listView, 1));

                ClickHeader(listView, 1);
                // A second click on the same header gives the exact reverse.
                Assert.Equal(new[] { "abc", "10", "9", "" }, Column(listView, 1));
            }
        }
    }
}
