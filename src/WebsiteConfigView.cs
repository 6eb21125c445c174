/*
 * Binds a DataGridView to a site-selection checklist for one HouseDataSubType. Init stores the
 * subtype and the grid, hooks the click handlers and calls LoadData. LoadData adds a "(全选)" row,
 * then one row per website sub-entry of that subtype, ticks each spider-type column from the keys
 * saved in ExtracterConfig.UserRemindSites, and greys out types the sub does not offer. Clicks in
 * row 0 or column 5 tick or untick a whole column, a whole row or the whole grid. GetResult reads
 * the ticks back as "subKey-rent", "-sell", "-tohire" or "-tobuy" keys, the same form LoadData
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// Raised after a click leaves a checkbox ticked.
    /// </summary>
    public delegate void SelectedWebSiteHandler();

    public class WebsiteConfigView
    {
        /// <summary>
        /// The subtype also builds the column names through ColKey, so the grid's column names must
        /// include it.
        /// </summary>
        private HouseDataSubType _subType;
        private DataGridView _dgv_Website;
        public SelectedWebSiteHandler SelectedWebSiteHandler;

        /// <summary>
        /// This must run before LoadData or GetResult, because both use the grid stored here.
        /// </summary>
        public void Init(HouseDataSubType subType, DataGridView dgv)
        {
            try
            {
                _subType = subType;
                _dgv_Website = dgv;

                // Single and double content clicks go to the same handler, so a quick second click
                // is also applied.
                _dgv_Website.CellContentClick += new DataGridViewCellEventHandler(Dgv_Website_CellClick);
                _dgv_Website.CellContentDoubleClick += new DataGridViewCellEventHandler(Dgv_Website_CellClick);

                LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("DGV_WebsiteConfigProxy.Init error ", ex);
            }

        }

        public void LoadData()
        {
            try
            {
                _dgv_Website.Rows.Clear();

                //全选行
                DataGridViewRow rowW = _dgv_Website.Rows[_dgv_Website.Rows.Add()];
                // Row 0 is the select-all row. It has no SubKey, so GetResult starts from row 1.
                rowW.Cells[ColKey("Col_WebsiteSub")].Value = "(全选)";

                List<string> lastSaveSub = ExtracterConfig.UserRemindSites;

                foreach (Website.Website web in WebsiteConfig.UserAreaWebsiteList)
                {
                    foreach (WebsiteSub sub in web.SubList)
                    {
                        if (sub.SubType != _subType)
                        {
                            continue;
                        }

                        DataGridViewRow row = _dgv_Website.Rows[_dgv_Website.Rows.Add()];
                        row.Cells[ColKey("Col_WebsiteSub")].Value = web.WebsiteName;
                        row.Cells[ColKey("Col_WebsiteSubKey")].Value = sub.SubKey;

                        // Each of the four type columns follows the same rule. If the sub supports
                        // the type, the cell is ticked when the saved list holds SubKey plus the
                        // suffix, so with "a1-rent" saved, sub "a1" shows Rent ticked. Otherwise
                        // the cell is made read-only and grey, and the click handler skips it.
                        if (sub.HasType(SpiderType.Rent))
                        {
                            row.Cells[ColKey("Col_Rent")].Value = Contains(lastSaveSub, sub.SubKey + "-rent");
                        }
                        else
                        {
                            DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell)row.Cells[ColKey("Col_Rent")];
                            cell.ReadOnly = true;
                            cell.Style.BackColor = System.Drawing.Color.LightGray;
                        }

                        if (sub.HasType(SpiderType.Sell))
                        {
                            row.Cells[ColKey("Col_Sell")].Value = Contains(lastSaveSub, sub.SubKey + "-sell");
                        }
                        else
                        {
                            DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell)row.Cells[ColKey("Col_Sell")];
                            cell.ReadOnly = true;
                            cell.Style.BackColor = System.Drawing.Color.LightGray;
                        }

                        if (sub.HasType(SpiderType.ToHire))
                        {
                            row.Cells[ColKey("Col_ToHire")].Value = Contains(lastSaveSub, sub.SubKey + "-tohire");
                        }
                        else
                        {
                            DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell)row.Cells[ColKey("Col_ToHire")];
                            cell.ReadOnly = true;
                            cell.Style.BackColor = System.Drawing.Color.LightGray;
                        }

                        if (sub.HasType(SpiderType.ToBuy))
                        {
                            row.Cells[ColKey("Col_ToBuy")].Value = Contains(lastSaveSub, sub.SubKey + "-tobuy");
                        }
                        else
                        {
                            DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell)row.Cells[ColKey("Col_ToBuy")];
                            cell.ReadOnly = true;
                            cell.Style.BackColor = System.Drawing.Color.LightGray;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("DGV_WebsiteConfigProxy.LoadData error ", ex);
            }

        }
        public List<string> GetResult()
        {
            List<string> s = new List<string>();
            // Starting at 1 skips the select-all row. A key already in the list is not added
            // again, so two rows with the same SubKey yield a single "-rent" key.
            for (int i = 1; i < _dgv_Website.Rows.Count; i++)
            {
                bool value = false;
                string subKey = _dgv_Website.Rows[i].Cells[ColKey("Col_WebsiteSubKey")].Value.ToString();

                value = _dgv_Website.Rows[i].Cells[ColKey("Col_Rent")].EditedFormattedValue.ToString() == "True";
                string subType;
                if (value)
                {
                    subType = subKey + "-rent";
                    if (!s.Contains(subType))
                    {
                        s.Add(subType);
                    }
                }
                value = _dgv_Website.Rows[i].Cells[ColKey("Col_Sell")].EditedFormattedValue.ToString() == "True";
                if (value)
                {
                    subType = subKey + "-sell";
                    if (!s.Contains(subType))
                    {
                        s.Add(subType);
                    }
                }
                value = _dgv_Website.Rows[i].Cells[ColKey("Col_ToHire")].EditedFormattedValue.ToString() == "True";
                if (value)
                {
                    subType = subKey + "-tohire";
                    if (!s.Contains(subType))
                    {
                        s.Add(subType);
                    }
                }
                value = _dgv_Website.Rows[i].Cells[ColKey("Col_ToBuy")].EditedFormattedValue.ToString() == "True";
                if (value)
                {
                    subType = subKey + "-tobuy";
                    if (!s.Contains(subType))
                    {
                        s.Add(subType);
                    }
                }

            }
            return s;
        }

        /// <summary>
        /// 单击单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dgv_Website_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Only checkbox cells pass this cast. A click on any other cell ends in the catch
                // block and is logged there.
                DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell)_dgv_Website.Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (cell != null)
                {
                    // EditedFormattedValue gives the state this click produces, before it is
                    // committed to Value.
                    bool value = (_dgv_Website.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue.ToString() == "True");

                    //判断是不是全选操作
                    if (e.ColumnIndex == 5 && e.RowIndex == 0)
                    {
                        for (int rowIndex = 0; rowIndex < _dgv_Website.Rows.Count; rowIndex++)
                        {
                            for (int colIndex = 1; colIndex <= 5; colIndex++)
                            {
                                DataGridViewCheckBoxCell tempCell = (DataGridViewCheckBoxCell)_dgv_Website.Rows[rowIndex].Cells[colIndex];
                                if (tempCell != null && !tempCell.ReadOnly)
                                {
                                    _dgv_Website.Rows[rowIndex].Cells[colIndex].Value = value;
                                }
                            }
                        }
                    }
                    else if (e.RowIndex == 0)
                    {
                        for (int rowIndex = 0; rowIndex < _dgv_Website.Rows.Count; rowIndex++)
                        {
                            DataGridViewCheckBoxCell tempCell = (DataGridViewCheckBoxCell)_dgv_Website.Rows[rowIndex].Cells[e.ColumnIndex];
                            if (tempCell != null && !tempCell.ReadOnly)
                            {
                                _dgv_Website.Rows[rowIndex].Cells[e.ColumnIndex].Value = value;
                            }
                        }
                    }
                    else if (e.ColumnIndex == 5)
                    {
                        for (int colIndex = 1; colIndex < 5; colIndex++)
                        {
                            DataGridViewCheckBoxCell tempCell = (DataGridViewCheckBoxCell)_dgv_Website.Rows[e.RowIndex].Cells[colIndex];
                            if (tempCell != null && !tempCell.ReadOnly)
                            {
                                _dgv_Website.Rows[e.RowIndex].Cells[colIndex].Value = value;
                            }
                        }
                    }

                    // The handler is raised only when the clicked box ends up ticked; unticking
                    // raises nothing.
                    if (value)
                    {
                        if (SelectedWebSiteHandler != null)
                        {
                            SelectedWebSiteHandler();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("DGV_WebsiteConfigProxy.Dgv_Website_CellClick error ", ex);
            }
        }

        /// <summary>
        /// 数组是否包含字符串
        /// </summary>
        /// <param name="list"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool Contains(List<string> list, string s)
        {
            // The match is exact, with no trimming or case folding.
            foreach (string str in list)
            {
                if (str == s)
                    return true;
            }
            return false;
        }

        private string ColKey(string key)
        {
            // "_" plus the subtype name is inserted before the first underscore, so with a subtype
            // printing as "Xyz", "Col_Rent" becomes "Col_Xyz_Rent". A key with no underscore gives
            // index -1, and Insert then throws.
            return key.Insert(key.IndexOf("_"), "_" + _subType.ToString());
        }
    }
}
