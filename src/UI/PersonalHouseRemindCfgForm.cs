/*
 * Edits the personal-house reminder settings stored in ExtracterConfig. LoadData builds one tab
 * per distinct sub type of the user-area websites, each holding a website grid wrapped by a
 * WebsiteConfigView kept in _views. It then fills the keyword box and the time-range controls. The
 * OK button merges the sites from all views, writes every setting back and calls Save. Cancel
 * closes the form without writing anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Gipmis.Client.Controls;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 个人房源提醒配置: 开启提醒, 每个分类的采集网站, 快捷关键字, 采集时间范围
    /// </summary>
    public class PersonalHouseRemindCfgForm : Form
    {
        private IContainer components = null;
        private CheckBox cbox_EnableRemind;
        private TabControl tabControl_Website;
        private Label label1;
        private TextBox textBox_Keywords;
        private Label label2;
        private NumericTextBox txtWithinTime;
        private RadioButton radioBut_WithInTimeOfDay;
        private RadioButton radioBut_WithInTimeOfHour;
        private Button but_OK;
        private Button but_Cancel;

        /// <summary>
        /// Holds one view per tab, in tab order. but_OK_Click reads every one of them.
        /// </summary>
        private List<WebsiteConfigView> _views = new List<WebsiteConfigView>();

        public PersonalHouseRemindCfgForm()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it adds tabs to tabControl_Website and
            // fills controls created there.
            LoadData();
        }

        private void LoadData()
        {
            try
            {
                cbox_EnableRemind.Checked = ExtracterConfig.EnableRemindPersonalHouse;
                // Collects the sub types from every website's SubList, removes duplicates and
                // sorts them, so each sub type gets exactly one tab. Two sites that both list the
                // same sub type still produce a single tab.
                List<HouseDataSubType> subTypes = WebsiteConfig.UserAreaWebsiteList.SelectMany(web => web.SubList).Select(sub => sub.SubType).Distinct().OrderBy(t => t).ToList();
                foreach (HouseDataSubType subType in subTypes)
                {
                    DataGridView dgv = CreateWebsiteGrid(subType);
                    TabPage page = new TabPage(subType.ToString());
                    // Names embed the sub type, so every tab page and grid has a distinct control
                    // name.
                    page.Name = "tabPage_" + subType;
                    page.Controls.Add(dgv);
                    tabControl_Website.TabPages.Add(page);

                    WebsiteConfigView view = new WebsiteConfigView();
                    view.Init(subType, dgv);
                    // Whenever a view invokes SelectedWebSiteHandler, the enable-reminder box is
                    // ticked.
                    view.SelectedWebSiteHandler = () => cbox_EnableRemind.Checked = true;
                    _views.Add(view);
                }
                // Keywords are shown one per line, which is how the OK handler splits them back
                // from Lines.
                textBox_Keywords.Text = string.Join(Environment.NewLine, ExtracterConfig.Keywords);
                txtWithinTime.Text = ExtracterConfig.WithinTime.Value.ToString();
                // If the stored unit is neither Days nor Hours, neither radio button is checked,
                // and clicking OK then saves Days.
                radioBut_WithInTimeOfDay.Checked = ExtracterConfig.WithinTime.Unit == WithinTimeUnit.Days;
                radioBut_WithInTimeOfHour.Checked = ExtracterConfig.WithinTime.Unit == WithinTimeUnit.Hours;
            }
            catch (Exception ex)
            {
                // A failure while loading is logged. The form still opens, filled only up to the
                // failing step.
                RemindLogManager.Error("PersonalHouseRemindCfgForm.LoadData error ", ex);
            }
        }

        private void but_OK_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> sites = new List<string>();
                foreach (WebsiteConfigView view in _views)
                {
                    // Union keeps each site name only once across all views. A site chosen under
                    // several sub types is saved a single time.
                    sites = sites.Union(view.GetResult()).ToList();
                }
                ExtracterConfig.EnableRemindPersonalHouse = cbox_EnableRemind.Checked;
                ExtracterConfig.UserRemindSites = sites;
                // Each line is trimmed and blank lines are dropped. The lines "  a ", "" and "b"
                // become ["a", "b"].
                ExtracterConfig.Keywords = textBox_Keywords.Lines.Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
                // Hours is saved only when its radio button is checked; in every other case,
                // including neither checked, Days is saved.
                ExtracterConfig.WithinTime = new WithinTime { Value = txtWithinTime.Value, Unit = radioBut_WithInTimeOfHour.Checked ? WithinTimeUnit.Hours : WithinTimeUnit.Days };
                // Save runs only after every setting has been assigned. The dialog closes with OK
                // only if nothing above throws; otherwise the error is logged and the dialog stays
                // open.
                ExtracterConfig.Save();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("PersonalHouseRemindCfgForm.but_OK_Click error ", ex);
            }
        }

        private void but_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 一个分类的网站表格: 网站, 出租, 出售, 求租, 求购, 全部, 隐藏的分类Key
        /// </summary>
        private DataGridView CreateWebsiteGrid(HouseDataSubType subType)
        {
            DataGridView dgv = new DataGridView();
            // kinds and texts are parallel arrays: index i supplies both the column-name suffix
            // and the header text of the i-th checkbox column.
            string[] kinds = new string[] { "Rent", "Sell", "ToHire", "ToBuy", "All" };
            string[] texts = new string[] { "出租", "出售", "求租", "求购", "全部" };
            // The column layout is a read-only website column, one checkbox column per category
            // plus All, and a hidden key column at the end. Every column name includes the sub
            // type.
            dgv.Columns.Add(new DataGridViewTextBoxColumn { Name = "Col_" + subType + "_WebsiteSub", HeaderText = "网站", ReadOnly = true, Width = 150 });
            for (int i = 0; i < kinds.Length; i++)
            {
                dgv.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Col_" + subType + "_" + kinds[i], HeaderText = texts[i], Width = 60 });
            }
            dgv.Columns.Add(new DataGridViewTextBoxColumn { Name = "Col_" + subType + "_WebsiteSubKey", Visible = false });
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.RowHeadersVisible = false;
            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            dgv.Name = "dgv_Website_" + subType;
            return dgv;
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
            this.cbox_EnableRemind = new System.Windows.Forms.CheckBox();
            this.tabControl_Website = new System.Windows.Forms.TabControl();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_Keywords = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtWithinTime = new Gipmis.Client.Controls.NumericTextBox();
            this.radioBut_WithInTimeOfDay = new System.Windows.Forms.RadioButton();
            this.radioBut_WithInTimeOfHour = new System.Windows.Forms.RadioButton();
            this.but_OK = new System.Windows.Forms.Button();
            this.but_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cbox_EnableRemind
            // 
            this.cbox_EnableRemind.AutoSize = true;
            this.cbox_EnableRemind.Location = new System.Drawing.Point(14, 12);
            this.cbox_EnableRemind.Name = "cbox_EnableRemind";
            this.cbox_EnableRemind.Size = new System.Drawing.Size(132, 16);
            this.cbox_EnableRemind.TabIndex = 0;
            this.cbox_EnableRemind.Text = "开启个人房源提醒";
            this.cbox_EnableRemind.UseVisualStyleBackColor = true;
            // 
            // tabControl_Website
            // 
            this.tabControl_Website.Location = new System.Drawing.Point(14, 38);
            this.tabControl_Website.Name = "tabControl_Website";
            this.tabControl_Website.SelectedIndex = 0;
            this.tabControl_Website.Size = new System.Drawing.Size(470, 220);
            this.tabControl_Website.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 270);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(149, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "快捷搜索关键字(一行一个)：";
            // 
            // textBox_Keywords
            // 
            this.textBox_Keywords.Location = new System.Drawing.Point(14, 288);
            this.textBox_Keywords.Multiline = true;
            this.textBox_Keywords.Name = "textBox_Keywords";
            this.textBox_Keywords.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Keywords.Size = new System.Drawing.Size(470, 70);
            this.textBox_Keywords.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 373);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "采集多长时间内的房源：";
            // 
            // txtWithinTime
            // 
            this.txtWithinTime.FloatCount = 0;
            this.txtWithinTime.Location = new System.Drawing.Point(150, 369);
            this.txtWithinTime.MaxLength = 3;
            this.txtWithinTime.Name = "txtWithinTime";
            this.txtWithinTime.Size = new System.Drawing.Size(40, 21);
            this.txtWithinTime.TabIndex = 5;
            // 
            // radioBut_WithInTimeOfDay
            // 
            this.radioBut_WithInTimeOfDay.AutoSize = true;
            this.radioBut_WithInTimeOfDay.Location = new System.Drawing.Point(200, 371);
            this.radioBut_WithInTimeOfDay.Name = "radioBut_WithInTimeOfDay";
            this.radioBut_WithInTimeOfDay.Size = new System.Drawing.Size(35, 16);
            this.radioBut_WithInTimeOfDay.TabIndex = 6;
            this.radioBut_WithInTimeOfDay.TabStop = true;
            this.radioBut_WithInTimeOfDay.Text = "天";
            this.radioBut_WithInTimeOfDay.UseVisualStyleBackColor = true;
            // 
            // radioBut_WithInTimeOfHour
            // 
            this.radioBut_WithInTimeOfHour.AutoSize = true;
            this.radioBut_WithInTimeOfHour.Location = new System.Drawing.Point(240, 371);
            this.radioBut_WithInTimeOfHour.Name = "radioBut_WithInTimeOfHour";
            this.radioBut_WithInTimeOfHour.Size = new System.Drawing.Size(47, 16);
            this.radioBut_WithInTimeOfHour.TabIndex = 7;
            this.radioBut_WithInTimeOfHour.TabStop = true;
            this.radioBut_WithInTimeOfHour.Text = "小时";
            this.radioBut_WithInTimeOfHour.UseVisualStyleBackColor = true;
            // 
            // but_OK
            // 
            this.but_OK.Location = new System.Drawing.Point(328, 405);
            this.but_OK.Name = "but_OK";
            this.but_OK.Size = new System.Drawing.Size(75, 23);
            this.but_OK.TabIndex = 8;
            this.but_OK.Text = "确定";
            this.but_OK.UseVisualStyleBackColor = true;
            this.but_OK.Click += new System.EventHandler(this.but_OK_Click);
            // 
            // but_Cancel
            // 
            this.but_Cancel.Location = new System.Drawing.Point(409, 405);
            this.but_Cancel.Name = "but_Cancel";
            this.but_Cancel.Size = new System.Drawing.Size(75, 23);
            this.but_Cancel.TabIndex = 9;
            this.but_Cancel.Text = "取消";
            this.but_Cancel.UseVisualStyleBackColor = true;
            this.but_Cancel.Click += new System.EventHandler(this.but_Cancel_Click);
            // 
            // PersonalHouseRemindCfgForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 440);
            this.Controls.Add(this.cbox_EnableRemind);
            this.Controls.Add(this.tabControl_Website);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_Keywords);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtWithinTime);
            this.Controls.Add(this.radioBut_WithInTimeOfDay);
            this.Controls.Add(this.radioBut_WithInTimeOfHour);
            this.Controls.Add(this.but_OK);
            this.Controls.Add(this.but_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PersonalHouseRemindCfgForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "个人房源采集配置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
