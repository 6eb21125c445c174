/*
 * Dialog for choosing a listing website by trade (sell or rent) and property category, then either
 * confirming the choice or opening one listing URL directly. The caller sets SubType or calls
 * SetRent, shows the form, and afterwards reads IsSelected and CurrentItem. Changing the category
 * combo or either trade radio button rebuilds the site list through ReSelectType, which also
 * clears the current choice. Clicking a site makes it current and stores it in
 * PostEnableSiteManage as the last site for that trade, so the next rebuild preselects it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Melrovik.Client.Controls;
using HouseClient.UI.Controls;
using HouseCommon;
using System.Text.RegularExpressions;

namespace HouseClient.WebInfoExtracter.UI
{
    public partial class SelectHouseList : BaseForm
    {
        /// <summary>
        /// Reset to null by every rebuild and set by preselection or box_Click; confirming and
        /// crawling both refuse to proceed while it is null.
        /// </summary>
        private WebSiteUrl _currentItem = null;

        public SelectHouseList()
        {
            InitializeComponent();
            this.Load += new EventHandler(SelectHouseList_Load);
        }

        /// <summary>
        /// Its integer value is used directly as the combo index, and the combo handler writes the
        /// index back into it.
        /// </summary>
        public HouseDataSubType SubType;

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void SelectHouseList_Load(object sender, EventArgs e)
        {
            // With 8 combo items, SubType value 2 selects index 2 and value 9 falls back to index
            // 0; moving SelectedIndex off -1 raises SelectedIndexChanged, which builds the first
            // site list.
            if ((int)SubType < cbHouseType.Items.Count)
            {
                cbHouseType.SelectedIndex = (int)SubType;
            }
            else
            {
                cbHouseType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 用户是否已确认选择
        /// </summary>
        private bool _isSelected = false;

        /// <summary>
        /// Becomes true only when btnOk closes the form with a site chosen; closing through the
        /// crawl button leaves it false.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
        }

        #region function

        /// <summary>
        /// 设置出租类型
        /// </summary>
        public void SetRent()
        {
            // Checking rent unchecks sell, and both buttons share one CheckedChanged handler, so
            // the list is rebuilt for each change.
            rbHouseTypeRent.Checked = true;
        }
        /// <summary>
        /// 加载出售/出租的网站列表
        /// </summary>
        private void ReSelectType()
        {
            _currentItem = null;
            WebSiteType siteType;
            string lastSite = null;
            if (rbHouseTypeSell.Checked)
            {
                siteType = WebSiteType.Sell;
                lastSite = PostEnableSiteManage.Instance.LastSellSite;
            }
            else
            {
                siteType = WebSiteType.Rent;
                lastSite = PostEnableSiteManage.Instance.LastRentSite;
            }

            int subType = 0;
            HouseDataMainType type = HouseDataMainType.住宅;
            // Any subtype without a case here, such as the first two combo entries, keeps the 住宅
            // default.
            switch (SubType)
            {
                case HouseDataSubType.商铺:
                    type = HouseDataMainType.商铺;
                    break;
                case HouseDataSubType.写字楼:
                    type = HouseDataMainType.写字楼;
                    break;
                case HouseDataSubType.工业楼:
                    type = HouseDataMainType.工业楼;
                    break;
                case HouseDataSubType.仓库:
                    type = HouseDataMainType.仓库;
                    break;
                case HouseDataSubType.土地:
                    type = HouseDataMainType.土地;
                    break;
                case HouseDataSubType.车位:
                    type = HouseDataMainType.车位;
                    break;                
            }
            // The main type's integer becomes a bit mask tested against each site's ExpType.
            subType = (int)type;
            List<WebSiteUrl> listSite = WebSiteManager.Instance.QueryWebSiteUrl(siteType);

            // Disposing a control removes it from its parent, so the collection is copied first to
            // avoid changing it while enumerating.
            foreach (Control oldBox in scrollPanel.Controls.Cast<Control>().ToList())
            {
                oldBox.Dispose();
            }
            scrollPanel.Controls.Clear();
            int column = 0;
            int row = 0;
            // Two columns, each half of the panel width less 22; a 360-pixel panel gives columns
            // 169 wide.
            int width = (scrollPanel.Width - 22) >> 1;

            // Only the first site matching lastSite is checked, even if several match.
            bool isLoadDefault = false; //默认第一个项栏位
            // A site is kept only if the area check passes and ExpType holds all the type's bits,
            // or it is residential with ExpType 0; with mask 4, ExpType 6 passes (6 & 4 = 4) and
            // ExpType 2 fails.
            foreach (WebSiteUrl item in listSite)
            {
                //检查地区权限,分类ExpType是否支持
                if (AreaManager.Instance.CheckSite(item.WebSite.EnName) && ((item.ExpType & subType) == (int)type || (type == HouseDataMainType.住宅 && item.ExpType == 0)))
                {
                    RadioButton box = new RadioButton();
                    box.Text = string.IsNullOrEmpty(item.ListName) ? item.WebSite.Name : item.ListName;
                    box.Tag = item;
                    box.AutoSize = true;
                    // lastSite may hold either form because box_Click stores Key when it is set
                    // and EnName otherwise.
                    if (item.WebSite.EnName == lastSite || item.Key == lastSite)
                    {
                        if (!isLoadDefault)
                        {
                            box.Checked = true;
                            _currentItem = item;
                            isLoadDefault = true;
                        }
                    }
                    box.Click += new EventHandler(box_Click);
                    // Click has already set _currentItem before the double-click confirms. A radio
                    // button raises no DoubleClick, only a second MouseDown with Clicks == 2.
                    box.MouseDown += new MouseEventHandler((object sender, MouseEventArgs e) => { if (e.Clicks == 2) btnOk_Click(sender, e); });
                    // Boxes fill two per row, 25 pixels apart: the first two sit at lefts 5 and
                    // width + 5 in row 0, and the third wraps to row 1 at left 5.
                    if (column > 0 && column % 2 == 0)
                    {
                        row++;
                        column = 0;
                    }
                    column++;
                    box.Top = row * 25;
                    box.Left = (column - 1) * width + 5;
                    scrollPanel.Controls.Add(box);
                }
            }
        }

        private void box_Click(object sender, EventArgs e)
        {
            RadioButton box = sender as RadioButton;
            // Tag holds the WebSiteUrl attached when the box was built.
            _currentItem = (box.Tag as WebSiteUrl);

            string siteKey = null;
            if (!String.IsNullOrEmpty(this._currentItem.Key))
            {
                siteKey = this._currentItem.Key;
            }
            else
            {
                siteKey = this._currentItem.WebSite.EnName;
            }

            // Sell and rent remember their last site separately.
            if (rbHouseTypeSell.Checked)
            {
                PostEnableSiteManage.Instance.LastSellSite = siteKey;
            }
            else
            {
                PostEnableSiteManage.Instance.LastRentSite = siteKey;
            }
        }

        /// <summary>
        /// 当前选中租售信息
        /// </summary>
        public WebSiteUrl CurrentItem
        { get { return _currentItem; } }

        /// <summary>
        /// 确认
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (_currentItem != null)
            {
                _isSelected = true;
                this.Close();
            }
            else
            {
                this.ShowError("请选择一个网站", btnOk);
            }
        }
        #endregion

        /// <summary>
        /// 房屋类型改变时,显示网站列表
        /// </summary>
        private void rbHouseTypeSell_CheckedChanged(object sender, EventArgs e)
        {
            ReSelectType();
        }

        /// <summary>
        /// 房源分类改变
        /// </summary>
        private void cbHouseType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo order must line up with HouseDataSubType values because the index is cast
            // straight to the enum.
            SubType = (HouseDataSubType)cbHouseType.SelectedIndex;
            ReSelectType();
        }

        private void button_CrawlUrl_Click(object sender, EventArgs e)
        {
            try
            {
                if (_currentItem == null)
                {

                    this.ShowError("请先选择网站", button_CrawlUrl);
                }
                else
                {
                    if (string.IsNullOrEmpty(textBox_url.Text))
                        this.ShowError("请输入网址", button_CrawlUrl);
                    else
                    {
                        // The site is looked up again by name and trade so its WebSite can test
                        // the typed URL; a mismatch shows an error and keeps the dialog open.
                        WebSiteUrl siteUrl = HouseViewForm.GetSiteUrl(_currentItem.WebSite.EnName, _currentItem.WebSiteType);
                        Regex regex = null;
                        if(!siteUrl.WebSite.CheckIsRightUrl(textBox_url.Text, _currentItem.WebSiteType, ref regex))
                        {
                             this.ShowError(string.Format(" [{0}] 和您输入的网址不匹配，您选择正确的抓取类型和网站", _currentItem.WebSite.Name), button_CrawlUrl);
                             return;
                        }
                        string defaultSoft = _currentItem.WebSite.EnName;
                        // Opens the listing view for the typed URL, then closes this dialog
                        // without setting IsSelected.
                        HouseViewForm.Show(defaultSoft, _currentItem.WebSiteType, textBox_url.Text, String.Empty, String.Format("采集 [{0}] 指定网址的房源", _currentItem.WebSite.Name), 0);
                        this.Close();

                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown beside the confirm button, and the dialog stays
                // open.
                RemindLogManager.Error(this.ToString() + " button_CrawlUrl_Click error ", ex);
                this.ShowError(string.Format("未知错误:{0}", ex.Message), btnOk);
            }
        }
    }
}
