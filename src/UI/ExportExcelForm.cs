/*
 * Runs a dialog that sets up an export of house listings and shows its progress. Init picks the
 * starting time range from ExtracterConfig.WithinTime and clears the save path, which leaves the
 * progress panel disabled. Submit copies the chosen time range, listing types and callbacks into
 * the static ExportThread and starts it. The thread's callbacks update the per-type counters and
 * the final status, using Invoke to reach the UI thread. The enabled state of the progress panel
 * and the open-folder button decides whether closing the form asks the user and stops the export.
 */
namespace HouseClient.WebInfoExtracter.UI
{
    using Gipmis.Client.Controls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class ExportExcelForm : Form
    {
        private CheckBox cbox_Rent;
        private CheckBox cbox_ToBuy;
        private CheckBox cbox_ToHire;
        private CheckBox cbox_Sell;
        private ComboBox cbTimes;
        private Label label4;
        private Panel panel_WithInTime;
        private RadioButton radioBut_WithInTimeOfHour;
        private RadioButton radioBut_WithInTimeOfDay;
        private NumericTextBox txtDays;
        private Label label1;
        private ButtonXP but_Submit;
        private ButtonXP but_Cancel;
        private Label lab_Schedule;
        private Panel panel_1;
        private Panel panel_2;
        private Label lab_Schedule_Sell;
        private Label lab_Schedule_ToBuy;
        private Label lab_Schedule_ToHire;
        private Label lab_Schedule_Rent;
        private ButtonXP but_SelectSaveDirectory;
        private Label label2;
        private ButtonXP but_OpenFileDirectory;
        private Label lab_SaveDirectory;
        private IContainer components = null;
        /// <summary>
        /// Serializes OutputMsg calls so that progress updates from several threads reach the
        /// labels one at a time.
        /// </summary>
        private object _lockOutputMsg = new object();
        /// <summary>
        /// Holds the day counts that match the cbTimes items by position, so both must keep the
        /// same order and length. Index 0 is the custom entry, which reads its value from txtDays
        /// instead of this array.
        /// </summary>
        private int[] _dayList = new int[] { 0, 3, 7, 15, 30 };

        public ExportExcelForm()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Every listing-type checkbox starts checked, and lab_SaveDirectory
        /// starts with placeholder text that WaitStartForSetControl later clears.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbox_Rent = new CheckBox();
            this.cbox_ToBuy = new CheckBox();
            this.cbox_ToHire = new CheckBox();
            this.cbox_Sell = new CheckBox();
            this.cbTimes = new ComboBox();
            this.label4 = new Label();
            this.panel_WithInTime = new Panel();
            this.radioBut_WithInTimeOfHour = new RadioButton();
            this.radioBut_WithInTimeOfDay = new RadioButton();
            this.txtDays = new NumericTextBox();
            this.label1 = new Label();
            this.but_Cancel = new ButtonXP();
            this.but_Submit = new ButtonXP();
            this.lab_Schedule = new Label();
            this.panel_1 = new Panel();
            this.lab_SaveDirectory = new Label();
            this.but_SelectSaveDirectory = new ButtonXP();
            this.label2 = new Label();
            this.panel_2 = new Panel();
            this.but_OpenFileDirectory = new ButtonXP();
            this.lab_Schedule_Sell = new Label();
            this.lab_Schedule_ToBuy = new Label();
            this.lab_Schedule_ToHire = new Label();
            this.lab_Schedule_Rent = new Label();
            this.panel_WithInTime.SuspendLayout();
            this.panel_1.SuspendLayout();
            this.panel_2.SuspendLayout();
            base.SuspendLayout();
            this.cbox_Rent.AutoSize = true;
            this.cbox_Rent.Checked = true;
            this.cbox_Rent.CheckState = CheckState.Checked;
            this.cbox_Rent.Location = new Point(129, 11);
            this.cbox_Rent.Name = "cbox_Rent";
            this.cbox_Rent.Size = new Size(48, 16);
            this.cbox_Rent.TabIndex = 0;
            this.cbox_Rent.Text = "出租";
            this.cbox_Rent.UseVisualStyleBackColor = true;
            this.cbox_ToBuy.AutoSize = true;
            this.cbox_ToBuy.Checked = true;
            this.cbox_ToBuy.CheckState = CheckState.Checked;
            this.cbox_ToBuy.Location = new Point(291, 10);
            this.cbox_ToBuy.Name = "cbox_ToBuy";
            this.cbox_ToBuy.Size = new Size(48, 16);
            this.cbox_ToBuy.TabIndex = 1;
            this.cbox_ToBuy.Text = "求购";
            this.cbox_ToBuy.UseVisualStyleBackColor = true;
            this.cbox_ToHire.AutoSize = true;
            this.cbox_ToHire.Checked = true;
            this.cbox_ToHire.CheckState = CheckState.Checked;
            this.cbox_ToHire.Location = new Point(237, 10);
            this.cbox_ToHire.Name = "cbox_ToHire";
            this.cbox_ToHire.Size = new Size(48, 16);
            this.cbox_ToHire.TabIndex = 2;
            this.cbox_ToHire.Text = "求租";
            this.cbox_ToHire.UseVisualStyleBackColor = true;
            this.cbox_Sell.AutoSize = true;
            this.cbox_Sell.Checked = true;
            this.cbox_Sell.CheckState = CheckState.Checked;
            this.cbox_Sell.Location = new Point(183, 11);
            this.cbox_Sell.Name = "cbox_Sell";
            this.cbox_Sell.Size = new Size(48, 16);
            this.cbox_Sell.TabIndex = 3;
            this.cbox_Sell.Text = "出售";
            this.cbox_Sell.UseVisualStyleBackColor = true;
            this.cbTimes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbTimes.FormattingEnabled = true;
            this.cbTimes.Items.AddRange(new object[] { "自定义", "3天内", "一周内", "半个月内", "一个月内" });
            this.cbTimes.Location = new Point(127, 44);
            this.cbTimes.Name = "cbTimes";
            this.cbTimes.Size = new Size(78, 20);
            this.cbTimes.TabIndex = 15;
            this.cbTimes.SelectedIndexChanged += new EventHandler(this.cbTimes_SelectedIndexChanged);
            this.label4.AutoSize = true;
            this.label4.Location = new Point(29, 48);
            this.label4.Name = "label4";
            this.label4.Size = new Size(89, 12);
            this.label4.TabIndex = 16;
            this.label4.Text = "导出时间范围：";
            this.panel_WithInTime.Controls.Add(this.radioBut_WithInTimeOfHour);
            this.panel_WithInTime.Controls.Add(this.radioBut_WithInTimeOfDay);
            this.panel_WithInTime.Controls.Add(this.txtDays);
            this.panel_WithInTime.Location = new Point(214, 42);
            this.panel_WithInTime.Name = "panel_WithInTime";
            this.panel_WithInTime.Size = new Size(141, 28);
            this.panel_WithInTime.TabIndex = 17;
            this.radioBut_WithInTimeOfHour.AutoSize = true;
            this.radioBut_WithInTimeOfHour.Location = new Point(84, 4);
            this.radioBut_WithInTimeOfHour.Name = "radioBut_WithInTimeOfHour";
            this.radioBut_WithInTimeOfHour.Size = new Size(47, 16);
            this.radioBut_WithInTimeOfHour.TabIndex = 17;
            this.radioBut_WithInTimeOfHour.TabStop = true;
            this.radioBut_WithInTimeOfHour.Text = "小时";
            this.radioBut_WithInTimeOfHour.UseVisualStyleBackColor = true;
            this.radioBut_WithInTimeOfDay.AutoSize = true;
            this.radioBut_WithInTimeOfDay.Location = new Point(49, 4);
            this.radioBut_WithInTimeOfDay.Name = "radioBut_WithInTimeOfDay";
            this.radioBut_WithInTimeOfDay.Size = new Size(35, 16);
            this.radioBut_WithInTimeOfDay.TabIndex = 18;
            this.radioBut_WithInTimeOfDay.TabStop = true;
            this.radioBut_WithInTimeOfDay.Text = "天";
            this.radioBut_WithInTimeOfDay.UseVisualStyleBackColor = true;
            this.txtDays.FloatCount = 2;
            this.txtDays.Location = new Point(10, 2);
            this.txtDays.MaxLength = 3;
            this.txtDays.Name = "txtDays";
            this.txtDays.Size = new Size(32, 21);
            this.txtDays.TabIndex = 15;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(29, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(89, 12);
            this.label1.TabIndex = 18;
            this.label1.Text = "导出房源类型：";
            this.but_Cancel.BackColor = Color.FromArgb(0, 255, 255, 255);
            this.but_Cancel.DefaultScheme = true;
            this.but_Cancel.DialogResult = DialogResult.None;
            this.but_Cancel.Hint = "";
            this.but_Cancel.Location = new Point(338, 279);
            this.but_Cancel.Name = "but_Cancel";
            this.but_Cancel.Scheme = ButtonXP.Schemes.Blue;
            this.but_Cancel.Size = new Size(63, 21);
            this.but_Cancel.TabIndex = 20;
            this.but_Cancel.Text = "取消";
            this.but_Cancel.UseVisualStyleBackColor = false;
            this.but_Cancel.Click += new EventHandler(this.but_Cancel_Click);
            this.but_Submit.BackColor = Color.FromArgb(0, 255, 255, 255);
            this.but_Submit.DefaultScheme = true;
            this.but_Submit.DialogResult = DialogResult.None;
            this.but_Submit.Hint = "";
            this.but_Submit.Location = new Point(253, 279);
            this.but_Submit.Name = "but_Submit";
            this.but_Submit.Scheme = ButtonXP.Schemes.Blue;
            this.but_Submit.Size = new Size(63, 21);
            this.but_Submit.TabIndex = 19;
            this.but_Submit.Text = "确定";
            this.but_Submit.UseVisualStyleBackColor = false;
            this.but_Submit.Click += new EventHandler(this.but_Submit_Click);
            this.lab_Schedule.AutoSize = true;
            this.lab_Schedule.Location = new Point(58, 39);
            this.lab_Schedule.Name = "lab_Schedule";
            this.lab_Schedule.Size = new Size(41, 12);
            this.lab_Schedule.TabIndex = 21;
            this.lab_Schedule.Text = "未开始";
            this.panel_1.BorderStyle = BorderStyle.Fixed3D;
            this.panel_1.Controls.Add(this.lab_SaveDirectory);
            this.panel_1.Controls.Add(this.but_SelectSaveDirectory);
            this.panel_1.Controls.Add(this.label2);
            this.panel_1.Controls.Add(this.label4);
            this.panel_1.Controls.Add(this.cbox_Rent);
            this.panel_1.Controls.Add(this.label1);
            this.panel_1.Controls.Add(this.cbox_ToBuy);
            this.panel_1.Controls.Add(this.panel_WithInTime);
            this.panel_1.Controls.Add(this.cbox_ToHire);
            this.panel_1.Controls.Add(this.cbox_Sell);
            this.panel_1.Controls.Add(this.cbTimes);
            this.panel_1.Location = new Point(6, 7);
            this.panel_1.Name = "panel_1";
            this.panel_1.Size = new Size(395, 129);
            this.panel_1.TabIndex = 22;
            this.lab_SaveDirectory.AutoSize = true;
            this.lab_SaveDirectory.Location = new Point(127, 106);
            this.lab_SaveDirectory.Name = "lab_SaveDirectory";
            this.lab_SaveDirectory.Size = new Size(23, 12);
            this.lab_SaveDirectory.TabIndex = 25;
            this.lab_SaveDirectory.Text = "***";
            this.but_SelectSaveDirectory.BackColor = Color.FromArgb(0, 240, 240, 240);
            this.but_SelectSaveDirectory.DefaultScheme = true;
            this.but_SelectSaveDirectory.DialogResult = DialogResult.None;
            this.but_SelectSaveDirectory.Hint = "";
            this.but_SelectSaveDirectory.Location = new Point(127, 79);
            this.but_SelectSaveDirectory.Name = "but_SelectSaveDirectory";
            this.but_SelectSaveDirectory.Scheme = ButtonXP.Schemes.Blue;
            this.but_SelectSaveDirectory.Size = new Size(78, 21);
            this.but_SelectSaveDirectory.TabIndex = 24;
            this.but_SelectSaveDirectory.Text = "选择目录";
            this.but_SelectSaveDirectory.UseVisualStyleBackColor = false;
            this.but_SelectSaveDirectory.Click += new EventHandler(this.but_SelectSaveDirectory_Click);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(29, 83);
            this.label2.Name = "label2";
            this.label2.Size = new Size(89, 12);
            this.label2.TabIndex = 19;
            this.label2.Text = "导出文件位置：";
            this.panel_2.BorderStyle = BorderStyle.Fixed3D;
            this.panel_2.Controls.Add(this.but_OpenFileDirectory);
            this.panel_2.Controls.Add(this.lab_Schedule_Sell);
            this.panel_2.Controls.Add(this.lab_Schedule_ToBuy);
            this.panel_2.Controls.Add(this.lab_Schedule_ToHire);
            this.panel_2.Controls.Add(this.lab_Schedule_Rent);
            this.panel_2.Controls.Add(this.lab_Schedule);
            this.panel_2.Location = new Point(6, 142);
            this.panel_2.Name = "panel_2";
            this.panel_2.Size = new Size(395, 117);
            this.panel_2.TabIndex = 23;
            this.but_OpenFileDirectory.BackColor = Color.FromArgb(0, 240, 240, 240);
            this.but_OpenFileDirectory.DefaultScheme = true;
            this.but_OpenFileDirectory.DialogResult = DialogResult.None;
            this.but_OpenFileDirectory.Hint = "";
            this.but_OpenFileDirectory.Location = new Point(56, 73);
            this.but_OpenFileDirectory.Name = "but_OpenFileDirectory";
            this.but_OpenFileDirectory.Scheme = ButtonXP.Schemes.Blue;
            this.but_OpenFileDirectory.Size = new Size(127, 21);
            this.but_OpenFileDirectory.TabIndex = 25;
            this.but_OpenFileDirectory.Text = "打开文件存放目录";
            this.but_OpenFileDirectory.UseVisualStyleBackColor = false;
            this.but_OpenFileDirectory.Click += new EventHandler(this.but_OpenFileDirectory_Click);
            this.lab_Schedule_Sell.AutoSize = true;
            this.lab_Schedule_Sell.Location = new Point(262, 42);
            this.lab_Schedule_Sell.Name = "lab_Schedule_Sell";
            this.lab_Schedule_Sell.Size = new Size(65, 12);
            this.lab_Schedule_Sell.TabIndex = 24;
            this.lab_Schedule_Sell.Text = "出售： 0/0";
            this.lab_Schedule_ToBuy.AutoSize = true;
            this.lab_Schedule_ToBuy.Location = new Point(262, 85);
            this.lab_Schedule_ToBuy.Name = "lab_Schedule_ToBuy";
            this.lab_Schedule_ToBuy.Size = new Size(65, 12);
            this.lab_Schedule_ToBuy.TabIndex = 23;
            this.lab_Schedule_ToBuy.Text = "求购： 0/0";
            this.lab_Schedule_ToHire.AutoSize = true;
            this.lab_Schedule_ToHire.Location = new Point(262, 64);
            this.lab_Schedule_ToHire.Name = "lab_Schedule_ToHire";
            this.lab_Schedule_ToHire.Size = new Size(65, 12);
            this.lab_Schedule_ToHire.TabIndex = 22;
            this.lab_Schedule_ToHire.Text = "求租： 0/0";
            this.lab_Schedule_Rent.AutoSize = true;
            this.lab_Schedule_Rent.Location = new Point(262, 20);
            this.lab_Schedule_Rent.Name = "lab_Schedule_Rent";
            this.lab_Schedule_Rent.Size = new Size(65, 12);
            this.lab_Schedule_Rent.TabIndex = 20;
            this.lab_Schedule_Rent.Text = "出租： 0/0";
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.ClientSize = new Size(413, 303);
            base.Controls.Add(this.but_Submit);
            base.Controls.Add(this.but_Cancel);
            base.Controls.Add(this.panel_2);
            base.Controls.Add(this.panel_1);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.Name = "ExportExcelForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "导出个人房源";
            base.FormClosing += new FormClosingEventHandler(this.ExportExcelForm_FormClosing);
            this.panel_WithInTime.ResumeLayout(false);
            this.panel_WithInTime.PerformLayout();
            this.panel_1.ResumeLayout(false);
            this.panel_1.PerformLayout();
            this.panel_2.ResumeLayout(false);
            this.panel_2.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Must run before the form is used. InitCBTimes sets SelectedIndex, which fires
        /// cbTimes_SelectedIndexChanged, and WaitStartForSetControl then leaves the form in its
        /// before-submit state.
        /// </summary>
        public void Init()
        {
            this.InitCBTimes();
            this.WaitStartForSetControl();
        }

        private void cbTimes_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A SelectedIndex of -1 would throw here, and the catch below only logs it.
                int num = this._dayList[this.cbTimes.SelectedIndex];
                if (num == 0)
                {
                    this.panel_WithInTime.Visible = true;
                    // Loads the custom panel with the configured value and unit, so switching back
                    // to the custom entry discards whatever the user typed before.
                    this.txtDays.Text = ExtracterConfig.WithinTime.Value.ToString();
                    if (ExtracterConfig.WithinTime.Unit == WithinTimeUnit.Days)
                    {
                        this.radioBut_WithInTimeOfDay.Checked = true;
                    }
                    else
                    {
                        this.radioBut_WithInTimeOfHour.Checked = true;
                    }
                }
                else
                {
                    this.panel_WithInTime.Visible = false;
                }
            }
            catch (Exception exception)
            {
                RemindLogManager.Error(exception.ToString());
            }
        }

        private void but_Cancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void but_OpenFileDirectory_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the folder that contains the chosen file. Closing afterwards does not
                // prompt, because this button is enabled only after a successful export.
                string directoryName = Path.GetDirectoryName(ExportThread.FileSavePath);
                Process.Start("explorer.exe", directoryName);
                base.Close();
            }
            catch (Exception exception)
            {
                RemindLogManager.Error(exception.ToString());
            }
        }

        private void but_SelectSaveDirectory_Click(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    // Builds the suggested name from the server time's year, month, day and hour
                    // without zero padding. GetExportFileName uses the same format.
                    dialog.FileName = string.Format("个人房源导出文件_{0}{1}{2}{3}", new object[] { HouseGlobal.SrvDateTime.Year, HouseGlobal.SrvDateTime.Month, HouseGlobal.SrvDateTime.Day, HouseGlobal.SrvDateTime.Hour });
                    dialog.Filter = "html文件|*.html";
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // Shows only the path root and the file name. For example, a root of "C:\"
                        // and a file of "a.html" display as "C:\......\a.html", while the full
                        // path is kept in ExportThread.FileSavePath.
                        this.lab_SaveDirectory.Text = $"{Path.GetPathRoot(dialog.FileName)}......{Path.DirectorySeparatorChar}{Path.GetFileName(dialog.FileName)}";
                        ExportThread.FileSavePath = dialog.FileName;
                    }
                }
            }
            catch (Exception exception)
            {
                RemindLogManager.Error(exception.ToString());
            }
        }

        private void but_Submit_Click(object sender, EventArgs e)
        {
            try
            {
                // WaitStartForSetControl empties this label, so the text stays empty until a file
                // has been picked in but_SelectSaveDirectory_Click.
                if (string.IsNullOrEmpty(this.lab_SaveDirectory.Text))
                {
                    MessageBox.Show("请选择[导出文件位置].");
                }
                else
                {
                    // Disables the open-folder button and enables the progress panel before the
                    // export starts, which is the state that makes FormClosing ask for
                    // confirmation.
                    this.StartForSetControl();
                    ExportThread.WithinTime = this.GetWithinTime();
                    ExportThread.ExportSpiderTypeList = this.GetExportSpiderTypeList();
                    // The handlers are assigned before Start, so the thread's first callbacks
                    // already reach this form.
                    ExportThread.LoadDataOverHandler = new LoadDataOver(this.LoadDataOver);
                    ExportThread.ExportItemOverHandler = new ExportItemOver(this.OutputMsg);
                    ExportThread.ExportOverHandler = new ExportOver(this.ExportOver);
                    ExportThread.Start();
                }
            }
            catch (Exception exception)
            {
                RemindLogManager.Error(exception.ToString());
            }
        }

        public static string GetExportFileName()
        {
            return string.Format("个人房源导出文件_{0}{1}{2}{3}", new object[] { HouseGlobal.SrvDateTime.Year, HouseGlobal.SrvDateTime.Month, HouseGlobal.SrvDateTime.Day, HouseGlobal.SrvDateTime.Hour });
        }

        /// <summary>
        /// Returns the checked types in the fixed order Rent, Sell, ToHire, ToBuy. The list is
        /// empty if no box is checked.
        /// </summary>
        private List<SpiderType> GetExportSpiderTypeList()
        {
            List<SpiderType> list = new List<SpiderType>();
            if (this.cbox_Rent.Checked)
            {
                list.Add(SpiderType.Rent);
            }
            if (this.cbox_Sell.Checked)
            {
                list.Add(SpiderType.Sell);
            }
            if (this.cbox_ToHire.Checked)
            {
                list.Add(SpiderType.ToHire);
            }
            if (this.cbox_ToBuy.Checked)
            {
                list.Add(SpiderType.ToBuy);
            }
            return list;
        }

        /// <summary>
        /// For the custom entry, the unit is Days only when the day radio button is checked.
        /// Otherwise, including when neither button is checked, it falls back to Hours. A preset
        /// entry always uses days, so index 3 gives 15 days.
        /// </summary>
        private WithinTime GetWithinTime()
        {
            WithinTime time = new WithinTime();
            if (this.cbTimes.SelectedIndex == 0)
            {
                time.Value = this.txtDays.Value;
                if (this.radioBut_WithInTimeOfDay.Checked)
                {
                    time.Unit = WithinTimeUnit.Days;
                    return time;
                }
                time.Unit = WithinTimeUnit.Hours;
                return time;
            }
            time.Value = this._dayList[this.cbTimes.SelectedIndex];
            time.Unit = WithinTimeUnit.Days;
            return time;
        }

        /// <summary>
        /// Chooses the preset that matches a configured day count, for example 7 days selects index
        /// 2. Any other day count, and any hour-based setting, falls back to index 0, the custom
        /// entry.
        /// </summary>
        private void InitCBTimes()
        {
            List<int> list = new List<int>(this._dayList);
            int num = 0;
            if (ExtracterConfig.WithinTime.Unit == WithinTimeUnit.Days)
            {
                num = list.IndexOf(ExtracterConfig.WithinTime.Value);
                if ((num < 0) || (num > (this.cbTimes.Items.Count - 1)))
                {
                    num = 0;
                }
            }
            this.cbTimes.SelectedIndex = num;
            // Runs after the SelectedIndex change above, so the text box always holds the
            // configured value, even when a preset hides the custom panel.
            this.txtDays.Text = ExtracterConfig.WithinTime.Value.ToString();
        }

        private void ExportExcelForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The open-folder button is disabled from submit until a successful finish. While
                // it is disabled, closing asks the user and stops the export. It also stays
                // disabled after a failed export, so closing then still asks. Before submit its
                // panel is disabled, and closing does not ask.
                if (this.panel_2.Enabled && !this.but_OpenFileDirectory.Enabled)
                {
                    if (DialogResult.OK == MessageBox.Show("您确定要[取消]吗?", "确认取消", MessageBoxButtons.OKCancel))
                    {
                        ExportThread.Stop();
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    e.Cancel = false;
                }
            }
            catch (Exception exception)
            {
                RemindLogManager.Error(exception.ToString());
            }
        }

        /// <summary>
        /// Called by ExportThread when the export finishes. It passes the outcome on, and
        /// OverForSetControl switches to the UI thread.
        /// </summary>
        private void ExportOver(bool success)
        {
            try
            {
                this.OverForSetControl(success);
            }
            catch (Exception exception)
            {
                RemindLogManager.Error(exception.ToString());
            }
        }

        /// <summary>
        /// Shows each type's total with zero done, such as 0/N. Only types present in the
        /// dictionary are updated.
        /// </summary>
        private void LoadDataOver(Dictionary<SpiderType, ExportProcess> dic)
        {
            try
            {
                foreach (KeyValuePair<SpiderType, ExportProcess> pair in dic)
                {
                    this.OutputMsg(pair.Key, pair.Value.RemindHouseInfoList.Count, 0);
                }
            }
            catch (Exception exception)
            {
                RemindLogManager.Error(exception.ToString());
            }
        }

        /// <summary>
        /// The format prints overCount before allCount, so a call with 40 total and 5 done shows
        /// 5/40. A type outside the four cases leaves lab null, and nothing is updated.
        /// </summary>
        private void OutputMsg(SpiderType spiderType, int allCount, int overCount)
        {
            try
            {
                lock (this._lockOutputMsg)
                {
                    Label lab = null;
                    string format = string.Empty;
                    switch (spiderType)
                    {
                        case SpiderType.Rent:
                            format = "出租：{0}/{1}";
                            lab = this.lab_Schedule_Rent;
                            break;

                        case SpiderType.Sell:
                            format = "出售：{0}/{1}";
                            lab = this.lab_Schedule_Sell;
                            break;

                        case SpiderType.ToHire:
                            format = "求租：{0}/{1}";
                            lab = this.lab_Schedule_ToHire;
                            break;

                        case SpiderType.ToBuy:
                            format = "求购：{0}/{1}";
                            lab = this.lab_Schedule_ToBuy;
                            break;
                    }
                    if (lab != null)
                    {
                        // The synchronous Invoke runs the label update on the UI thread, because
                        // this method is called from the export thread.
                        lab.Invoke(new MethodInvoker(() => lab.Text = string.Format(format, overCount, allCount)));
                    }
                }
            }
            catch (Exception exception)
            {
                RemindLogManager.Error(exception.ToString());
            }
        }

        private void OverForSetControl(bool success)
        {
            // On failure the open-folder button stays disabled, and neither branch re-enables
            // Submit or panel_1.
            this.Invoke(new MethodInvoker(delegate {
                if (success)
                {
                    this.lab_Schedule.Text = "房源已导出";
                    this.but_OpenFileDirectory.Enabled = true;
                }
                else
                {
                    this.lab_Schedule.Text = "操做失败";
                }
            }));
        }

        /// <summary>
        /// Locks the settings panel and the submit button for the rest of the form's life.
        /// </summary>
        private void StartForSetControl()
        {
            this.but_Submit.Enabled = false;
            this.panel_1.Enabled = false;
            this.panel_2.Enabled = true;
            this.lab_Schedule.Text = "正在导出请稍等...";
            this.but_OpenFileDirectory.Enabled = false;
        }

        /// <summary>
        /// Disables the progress panel so that closing before submit does not prompt, and clears
        /// the path label so that Submit requires a chosen file.
        /// </summary>
        private void WaitStartForSetControl()
        {
            this.lab_SaveDirectory.Text = "";
            this.panel_2.Enabled = false;
        }
    }
}
