/*
 * Manages a blacklist of telephone numbers. The form lists each stored number with a checkbox,
 * adds one typed number, deletes the checked numbers, finds a typed number in the grid, and
 * exports or imports the list as a text file with one number per line. Add, delete and import go
 * through BlackList and are then followed by LoadData, which syncs BlackList and rebuilds the grid
 * and the count label from DataAccess. Errors are logged through RemindLogManager, and export and
 * import also show a failure message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HouseClient;
using System.IO;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 黑名单管理
    /// </summary>
    public partial class BlackListForm : Form
    {
        public BlackListForm()
        {
            InitializeComponent();
        }

        private void BlackListForm_Load(object sender, EventArgs e)
        {
            LoadData();
        }


        /// <summary>
        /// Sync runs before the read so the grid shows the stored list. The rows are cleared before
        /// they are refilled, so repeated calls never duplicate rows. Each checkbox cell's Tag
        /// holds its number, and delete and search read the number back from it.
        /// </summary>
        private void LoadData()
        {
            try
            {
                BlackList.Sync();
                dgv_BlackList.Rows.Clear();

                Dictionary<string, BlackInfo> dic = DataAccess.GetAllBlackList();

                foreach (string telNO in dic.Keys)
                {
                    DataGridViewRow row= dgv_BlackList.Rows[dgv_BlackList.Rows.Add()];
                    row.Cells["dgv_BlackList_Col_CBox"].Tag = telNO;
                    row.Cells["dgv_BlackList_Col_TelNO"].Value = telNO;
                }

                // The count comes from the dictionary, so three stored numbers show "黑名单中共有 3
                // 个电话号".
                lab_Msg.Text = string.Format("黑名单中共有 {0} 个电话号", dic.Count);

            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }

        }

        private void but_Save_Click(object sender, EventArgs e)
        {
            // Empty text is ignored. No number format is checked here, unlike the import path.
            if (!string.IsNullOrEmpty(textBox_TelNO.Text))
            {
                try
                {
                    BlackList.Add(textBox_TelNO.Text);
                    LoadData();
                    // This runs after LoadData, so it indexes the rebuilt rows. The textbox is
                    // cleared only when every step before it succeeded.
                    dgv_BlackList.Rows[0].Selected = true;
                    textBox_TelNO.Text = string.Empty;
                }
                catch (Exception ex)
                {
                    RemindLogManager.Error(ex.ToString());
                }
            }
        }

        private void but_Delete_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> telList = new List<string>();
                // EditedFormattedValue reads the checkbox state including a click not yet
                // committed, and a ticked box formats as "True".
                for (int i = 0; i < dgv_BlackList.Rows.Count; i++)
                {
                    if (dgv_BlackList.Rows[i].Cells["dgv_BlackList_Col_CBox"].EditedFormattedValue.ToString() == "True")
                    {
                        telList.Add(dgv_BlackList.Rows[i].Cells["dgv_BlackList_Col_CBox"].Tag.ToString());
                    }
                }

                // The whole list goes to Delete in one call; it is empty when no box is ticked.
                BlackList.Delete(telList);
                LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
           
        }

        private void but_Search_Click(object sender, EventArgs e)
        {
            // Cells[0] is the checkbox column, whose Tag LoadData set. The typed text must match
            // exactly; only the first matching row is selected, and nothing changes when there is
            // no match.
            for (int j = 0; j < dgv_BlackList.Rows.Count; j++)
            {
                if (this.textBox_TelNO.Text == dgv_BlackList.Rows[j].Cells[0].Tag.ToString())
                {
                    dgv_BlackList.Rows[j].Selected = true;
                    return;
                }
            }
        }

        private void but_Export_Click(object sender, EventArgs e)
        {
            try
            {
                // Export reads the stored list directly rather than the grid rows.
                Dictionary<string, BlackInfo> dic = DataAccess.GetAllBlackList();
                if (dic.Count > 0)
                {
                    using (SaveFileDialog sfd = new SaveFileDialog())
                    {
                        // The server year, month, day and hour are appended with no padding or
                        // separators.
                        sfd.FileName = string.Format("个人房源黑名单_{0}{1}{2}{3}", HouseGlobal.SrvDateTime.Year, HouseGlobal.SrvDateTime.Month, HouseGlobal.SrvDateTime.Day, HouseGlobal.SrvDateTime.Hour);
                        sfd.Filter = "黑名单列表|*.blist";
                        if (sfd.ShowDialog() == DialogResult.OK)
                        {
                            // Passing false overwrites an existing file. Each TelNO is written as
                            // one UTF-8 line, the same format the import reads.
                            using (StreamWriter writer = new StreamWriter(sfd.FileName, false, Encoding.UTF8))
                            {
                                foreach (BlackInfo info in dic.Values)
                                {
                                    writer.WriteLine(info.TelNO);
                                }
                            }
                            MessageBox.Show("已导出.");
                        }
                    }
                }
                else
                {
                    MessageBox.Show("您的黑名单列表没有数据,不能导出.");
                }
               
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
                MessageBox.Show("操做失败,请联系客服.");
            }
            
        }

        private void but_Import_Click(object sender, EventArgs e)
        {
            try
            {
                Dictionary<string, BlackInfo> dic = DataAccess.GetAllBlackList();
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.Filter = "黑名单列表|*.blist";
                    ofd.Multiselect = false;
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        // A line is kept only if long.TryParse accepts it, so "12345" is kept
                        // while "12-34", blank lines and values beyond the long range are dropped.
                        // The original text is what gets added, so whitespace or a sign that
                        // TryParse allows stays in it.
                        string[] ss = File.ReadAllLines(ofd.FileName);
                        List<string> sList = new List<string>();
                        foreach (string telStr in ss)
                        {
                            long telLong = 0;
                            if (long.TryParse(telStr, out telLong))
                            {
                                sList.Add(telStr);
                            }
                        }

                        if (sList.Count == 0)
                        {
                            MessageBox.Show("没有可导入的黑名单，请您检查导入的文件是否正确.");
                        }
                        else
                        {
                            // All valid lines are passed to AddList in a single call.
                            BlackList.AddList(sList);
                            LoadData();
                            MessageBox.Show("已导入.");
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
                MessageBox.Show("操做失败,请联系客服.");
            }
        }

       
    }


}
