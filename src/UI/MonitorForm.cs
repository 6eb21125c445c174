/*
 * Shows one row per list page in SpiderManager.ListPages, giving its website, sub type, category
 * sheet name, url, last crawl time, new-house count and last error. The rows are rebuilt from
 * scratch when the form is constructed and then on every two-second timer tick. A
 * ListViewColumnSorter attached in the constructor is applied after each rebuild.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter.SpiderControl;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 采集监视: 每个采集的列表页一行
    /// </summary>
    public class MonitorForm : Form
    {
        private IContainer components = null;
        private ListView listView_ListPage;
        private ColumnHeader col_Website;
        private ColumnHeader col_Sub;
        private ColumnHeader col_SpiderType;
        private ColumnHeader col_Url;
        private ColumnHeader col_LastCrawlTime;
        private ColumnHeader col_NewCount;
        private ColumnHeader col_LastError;
        private Timer timer_Refresh;

        public MonitorForm()
        {
            InitializeComponent();
            // One column type per column, in the order the columns are added in
            // InitializeComponent. Only the sixth column, the new-house count, is marked Integer;
            // all the others are String.
            new ListViewColumnSorter(listView_ListPage, ListViewColumnSorter.ColumnType.String, ListViewColumnSorter.ColumnType.String, ListViewColumnSorter.ColumnType.String,
                ListViewColumnSorter.ColumnType.String, ListViewColumnSorter.ColumnType.String, ListViewColumnSorter.ColumnType.Integer, ListViewColumnSorter.ColumnType.String);
            // Fills the list at once instead of leaving it empty until the first timer tick.
            RefreshData();
        }

        /// <summary>
        /// 重新显示各列表页的采集情况
        /// </summary>
        public void RefreshData()
        {
            try
            {
                // The whole list is cleared and re-added on every call. BeginUpdate and EndUpdate
                // bracket this so the rows are not repainted one by one.
                listView_ListPage.BeginUpdate();
                listView_ListPage.Items.Clear();
                foreach (ListPage page in SpiderManager.ListPages)
                {
                    ListViewItem item = new ListViewItem(page.Website.WebsiteName);
                    item.SubItems.Add(page.Sub.SubType.ToString());
                    item.SubItems.Add(ExportThread.GetSheetNameBySpiderType(page.SpiderType));
                    item.SubItems.Add(page.Url);
                    // A page that has never been crawled has no LastCrawlTime and shows an empty
                    // cell. A null LastError also shows as empty.
                    item.SubItems.Add(page.LastCrawlTime.HasValue ? page.LastCrawlTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : string.Empty);
                    item.SubItems.Add(page.NewCount.ToString());
                    item.SubItems.Add(page.LastError ?? string.Empty);
                    listView_ListPage.Items.Add(item);
                }
                // Rows are added back in collection order, so the current sort has to be reapplied
                // after each rebuild.
                listView_ListPage.Sort();
                listView_ListPage.EndUpdate();
            }
            catch (Exception ex)
            {
                // An error during the rebuild is logged and not rethrown, so the timer keeps
                // calling this method.
                RemindLogManager.Error("MonitorForm.RefreshData error ", ex);
            }
        }

        /// <summary>
        /// Raised every 2000 ms by timer_Refresh, which InitializeComponent creates already
        /// enabled.
        /// </summary>
        private void timer_Refresh_Tick(object sender, EventArgs e)
        {
            RefreshData();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView_ListPage = new System.Windows.Forms.ListView();
            this.col_Website = new System.Windows.Forms.ColumnHeader();
            this.col_Sub = new System.Windows.Forms.ColumnHeader();
            this.col_SpiderType = new System.Windows.Forms.ColumnHeader();
            this.col_Url = new System.Windows.Forms.ColumnHeader();
            this.col_LastCrawlTime = new System.Windows.Forms.ColumnHeader();
            this.col_NewCount = new System.Windows.Forms.ColumnHeader();
            this.col_LastError = new System.Windows.Forms.ColumnHeader();
            this.timer_Refresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // listView_ListPage
            // 
            this.listView_ListPage.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.col_Website,
            this.col_Sub,
            this.col_SpiderType,
            this.col_Url,
            this.col_LastCrawlTime,
            this.col_NewCount,
            this.col_LastError});
            this.listView_ListPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_ListPage.FullRowSelect = true;
            this.listView_ListPage.GridLines = true;
            this.listView_ListPage.Location = new System.Drawing.Point(0, 0);
            this.listView_ListPage.Name = "listView_ListPage";
            this.listView_ListPage.Size = new System.Drawing.Size(784, 361);
            this.listView_ListPage.TabIndex = 0;
            this.listView_ListPage.UseCompatibleStateImageBehavior = false;
            this.listView_ListPage.View = System.Windows.Forms.View.Details;
            // 
            // col_Website
            // 
            this.col_Website.Text = "网站";
            this.col_Website.Width = 90;
            // 
            // col_Sub
            // 
            this.col_Sub.Text = "分类";
            this.col_Sub.Width = 50;
            // 
            // col_SpiderType
            // 
            this.col_SpiderType.Text = "类别";
            this.col_SpiderType.Width = 70;
            // 
            // col_Url
            // 
            this.col_Url.Text = "网址";
            this.col_Url.Width = 230;
            // 
            // col_LastCrawlTime
            // 
            this.col_LastCrawlTime.Text = "最后采集时间";
            this.col_LastCrawlTime.Width = 130;
            // 
            // col_NewCount
            // 
            this.col_NewCount.Text = "新房源";
            this.col_NewCount.Width = 60;
            // 
            // col_LastError
            // 
            this.col_LastError.Text = "最后错误";
            this.col_LastError.Width = 150;
            // 
            // timer_Refresh
            // 
            this.timer_Refresh.Enabled = true;
            this.timer_Refresh.Interval = 2000;
            this.timer_Refresh.Tick += new System.EventHandler(this.timer_Refresh_Tick);
            // 
            // MonitorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 361);
            this.Controls.Add(this.listView_ListPage);
            this.Name = "MonitorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "采集监视";
            this.ResumeLayout(false);
        }
    }
}
