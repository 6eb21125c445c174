/*
 * Hosts a browser that shows a server page of listings for the client's province and city, and
 * routes links that try to open new windows. ShowData and RefreshWebBrowser navigate to Url. Each
 * completed document runs SetViewed, SetChange and SetHasRead, which read markers in the page,
 * update stored state and restyle elements. New-window requests are cancelled: links containing
 * baidu.com open through HouseGlobal.OpenUrl, and any other link is matched against the page's
 * anchors and opened in HouseViewForm. A link opened this way is then marked read in storage and
 * shaded on the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using mshtml;
using Gipmis.Client.Controls;
using Partner.Obletix.Task.Common;

namespace HouseClient.WebInfoExtracter.UI
{
    public class ObletixSVHouseListForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        public ObletixSVHouseListForm()
        {
            InitializeComponent();
            // Wired before any navigation, so the first page loaded also gets the read and
            // new-listing markings.
            webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowserDocumentCompleted);
            try
            {
                // Internet Explorer's ActiveX browser raises NewWindow3; Mono's WebBrowser has none.
                SHDocVw.WebBrowser activeX = (SHDocVw.WebBrowser)webBrowser.ActiveXInstance;
                // If ActiveXInstance is not that type, the cast throws and the error is logged.
                // The form still works but does not reroute new-window links.
                activeX.NewWindow3 += new SHDocVw.DWebBrowserEvents2_NewWindow3EventHandler(NewWindow3Handler);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("NewWindow3 error.", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private WebBrowser webBrowser;
        public Panel MainPanel;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.MainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(576, 517);
            this.webBrowser.TabIndex = 0;
            // 
            // MainPanel
            // 
            this.MainPanel.Controls.Add(this.webBrowser);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(576, 517);
            this.MainPanel.TabIndex = 1;
            // 
            // ObletixSVHouseListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(576, 517);
            this.Controls.Add(this.MainPanel);
            this.Name = "ObletixSVHouseListForm";
            this.Text = "ObletixSVHouseListForm";
            this.MainPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region DebugCode

        /// <summary>
        /// Rebuilt on every read from the current client region. For example, province key p and
        /// city key c give default.aspx?city=p-c combined with ServerHost.
        /// </summary>
        private string Url
        {
            get
            {
                string cityKey = string.Format("{0}-{1}", PSVManager.ClientInfo.Region.Province.Key, PSVManager.ClientInfo.Region.City.Key);
                string url = FFHelper.CombineUrl(PSVManager.Host.ServerHost,
                    new string[]{
                        string.Format("default.aspx?city={0}",cityKey)
                    });

                return url;
            }
        }

        /// <summary>
        /// 显示数据
        /// </summary>
        public void ShowData()
        {
            RefreshWebBrowser();
        }

        /// <summary>
        /// Navigates again to a freshly built Url, so a changed region takes effect on refresh.
        /// </summary>
        public void RefreshWebBrowser()
        {
            webBrowser.Navigate(Url);
        }

        private void NewWindow3Handler(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            // Cancel is set before routing, so the new window stays suppressed even if routing
            // throws.
            Cancel = true;
            try
            {
                if (FFHelper.ContainsString(bstrUrl, "baidu.com"))
                {
                    CheckAgent(bstrUrl);
                }
                else
                {
                    ViewHouseData(bstrUrl);
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("NewWindow3Handler error.", ex);
            }
        }

        /// <summary>
        /// 打开外部链接
        /// </summary>
        /// <param name="url"></param>
        private void CheckAgent(string url)
        {
            try
            {
                HouseGlobal.OpenUrl(url);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("CheckAgent error.", ex);
            }
        }

        /// <summary>
        /// Scans every anchor in the page. Each anchor whose href equals the URL opens its own
        /// viewer, always as a personal listing with showType 0.
        /// </summary>
        private void ViewHouseData(string url)
        {
            try
            {
                HtmlElementCollection aList = webBrowser.Document.GetElementsByTagName("a");
                foreach (HtmlElement item in aList)
                {
                    if (FFHelper.EqualsString(item.GetAttribute("href"), url))
                    {
                        string websiteKey = item.GetAttribute("websitekey");
                        string title = item.InnerText;
                        string houseId = item.GetAttribute("houseid");
                        int ihouseId = 0;
                        // When the houseid attribute is missing or not numeric, TryParse leaves
                        // ihouseId at 0, and 0 is then marked read.
                        int.TryParse(houseId, out ihouseId);
                        WebSiteType webSiteType = WebSiteType.Personal;

                        HouseViewForm.Show(websiteKey, webSiteType, url, string.Empty, title, 0);

                        SetHadRead(ihouseId);
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("ViewHouseData error.", ex);
            }
        }

        /// <summary>
        /// Each step catches its own exceptions, so a failure in one does not skip the later ones.
        /// </summary>
        private void WebBrowserDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            SetViewed();
            SetChange();
            SetHasRead();
        }

        /// <summary>
        /// 设为已查看
        /// </summary>
        private void SetViewed()
        {
            try
            {
                HtmlElement hspTypeEle = webBrowser.Document.GetElementById("hid_SpiderType");
                if (hspTypeEle != null)
                {
                    // Enum.Parse is case-sensitive and throws on an unknown name, which lands in
                    // the catch below. It also accepts numeric strings.
                    var spiderType = (SpiderType)Enum.Parse(typeof(SpiderType), hspTypeEle.GetAttribute("value"));
                    PSVNewHouseData.Viewed(spiderType);
                }
            }
            catch (Exception e1)
            {
                RemindLogManager.Error("SetViewed error.", e1);
            }
        }

        /// <summary>
        /// 设置新房源标红显示
        /// </summary>
        private void SetChange()
        {
            try
            {
                bool isRentChange = false;
                bool isSellChange = false;
                bool isToHireChange = false;
                bool isToBuyChange = false;

                // Each flag reports whether that listing category has changes. True flags become
                // red, bold tab labels in PSVNewHouseDataChange.
                PSVNewHouseData.GetChange(out isRentChange, out isSellChange, out isToHireChange, out isToBuyChange);

                PSVNewHouseDataChange(isRentChange, isSellChange, isToHireChange, isToBuyChange);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("SetChange error.", ex);
            }
        }

        /// <summary>
        /// 设为已读
        /// </summary>
        private void SetHasRead()
        {
            try
            {
                HtmlElementCollection trList = webBrowser.Document.GetElementsByTagName("tr");
                foreach (HtmlElement item in trList)
                {
                    int houseId = 0;
                    string tmpHouseId = string.Empty;
                    // Row ids such as tr_hd_42 give house id 42. Rows without that prefix or with
                    // a non-numeric suffix are skipped.
                    if (FFHelper.TrySubString(item.Id, "tr_hd_", "", out tmpHouseId) && int.TryParse(tmpHouseId, out houseId))
                    {
                        // Each row has its own try, so one failed lookup does not stop the
                        // remaining rows from being checked.
                        try
                        {
                            bool exists = DataAccess.PSV_HasReadHouseId_Exists(houseId);
                            if (exists)
                            {
                                SetHadRead(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            RemindLogManager.Error("PSV_HasReadHouseId_Exists error.", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("SetHasRead error.", ex);
            }
        }

        private void SetHadRead(int houseId)
        {
            try
            {
                // A script failure is swallowed here, so the stored update and the row shading
                // below still run.
                try
                {
                    var doc = webBrowser.Document.DomDocument as IHTMLDocument2;
                    var window = doc.parentWindow;
                    window.execScript(
                        string.Format(
                        "bc='#EEEEEE';"
                        , ""),
                        "JavaScript");
                }
                catch { }
                DataAccess.PSV_HasReadHouseId_UpdateHouseId(houseId);
                // GetElementById returns null when the row is not on the page, and
                // SetHadRead(HtmlElement) then does nothing.
                HtmlElement he = webBrowser.Document.GetElementById(string.Format("tr_hd_{0}", houseId));
                SetHadRead(he);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("PSV_HasReadHouseId_UpdateHouseId error.", ex);
            }
        }

        private void SetHadRead(HtmlElement tr)
        {
            if (tr != null)
            {
                // Appends to the existing inline style, so each call adds the background rule
                // again.
                tr.Style += ";BACKGROUND: #EEEEEE";
            }
        }

        private void PSVNewHouseDataChange(bool isRentChange, bool isSellChange, bool isToHireChange, bool isToBuyChange)
        {
            try
            {
                List<string> list = new List<string>();
                if (isRentChange)
                {
                    list.Add(GetSpiderTypeArgsName(SpiderType.Rent));
                }
                if (isSellChange)
                {
                    list.Add(GetSpiderTypeArgsName(SpiderType.Sell));
                }
                if (isToHireChange)
                {
                    list.Add(GetSpiderTypeArgsName(SpiderType.ToHire));
                }
                if (isToBuyChange)
                {
                    list.Add(GetSpiderTypeArgsName(SpiderType.ToBuy));
                }

                foreach (var item in list)
                {
                    // Invoke runs the delegate synchronously on the browser's thread, so the
                    // captured item is still the current id. The "red" check keeps the style from
                    // being appended twice.
                    webBrowser.Invoke((MethodInvoker)delegate
                    {
                        if (webBrowser.Document != null)
                        {
                            HtmlElement ele = webBrowser.Document.GetElementById(item);
                            if (ele != null)
                            {
                                if (!FFHelper.ContainsString(ele.Style, "red"))
                                {
                                    ele.Style += ";color:red;font-weight:bold";
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("PSVNewHouseDataChange error.", ex);
            }
        }

        /// <summary>
        /// Maps a type to the page element id. For example, ToHire has index 2 and gives
        /// SpiderTypeArgs_2.
        /// </summary>
        private string GetSpiderTypeArgsName(SpiderType spiderType)
        {
            var index = GetIndex(spiderType);
            return string.Format("SpiderTypeArgs_{0}", index);
        }

        /// <summary>
        /// Any SpiderType value without a case here maps to 0, the same index as Rent.
        /// </summary>
        private int GetIndex(SpiderType spiderType)
        {
            int index = 0;

            switch (spiderType)
            {
                case SpiderType.Rent:
                    index = 0;
                    break;
                case SpiderType.Sell:
                    index = 1;
                    break;
                case SpiderType.ToHire:
                    index = 2;
                    break;
                case SpiderType.ToBuy:
                    index = 3;
                    break;
            }

            return index;
        }
        #endregion
    }
}
