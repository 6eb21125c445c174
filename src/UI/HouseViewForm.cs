/*
 * Shows one listing's detail page in an embedded browser and lets the user trigger capture of
 * listing data from it. The static Show methods resolve the site entry and build the form through
 * Create, which adds it to a shared static list and trims that list to the six newest forms. Show
 * attaches a capture handler only when the URL matches the site's pattern, then sets the URLs,
 * starts navigation and shows the window. For some URLs, Nav loads the site's home page first and
 * DocumentCompleted then loads the stored detail URL. Closing disposes the browser and only hides
 * the form, and Clear later drops forms whose browser is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using HouseResource;

namespace HouseClient.WebInfoExtracter.UI
{
    public class HouseViewForm :HouseListForm
    {
        /// <summary>
        /// The constructor applies ClientSizeWidth and ClientSizeHeight after InitializeComponent,
        /// so they replace the designer's 752x524.
        /// </summary>
        public const int ClientSizeWidth = 750;
        public const int ClientSizeHeight = 520;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds a deferred target that Nav sets. DocumentCompleted navigates to it once and clears
        /// it, so later page completions do not navigate again.
        /// </summary>
        private string _finalUrl = string.Empty;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region DebugCode

        /// <summary>
        /// Show sets this only when the URL matches the site pattern. btnCapture_Click invokes it
        /// only when it is non-null.
        /// </summary>
        public EventHandler CaptureEventHandler = null;
        public static Action<HouseViewForm> GetHouseInfoFromBrowserHandler;
        private ImageButton btnCapture;

        private string _viewUrl;

        /// <summary>
        /// Set by Show to the pattern that CheckIsRightUrl returned through its ref argument.
        /// </summary>
        private Regex _currentReg;
        public Regex CurrentReg
        {
            get { return _currentReg; }
            set { _currentReg = value; }
        }

        /// <summary>
        /// Compares the text FFHelper.TrySubString takes between two dots of _viewUrl with
        /// "0595qz". When it matches and the URL contains "info", the form loads the site's home
        /// page and keeps the detail URL for DocumentCompleted. If the check throws, the form falls
        /// back to navigating straight to the URL.
        /// </summary>
        public override void Nav()
        {
            try
            {
                string prefix = string.Empty;
                if (FFHelper.TrySubString(_viewUrl, ".", ".", out prefix))
                {
                    if (FFHelper.EqualsString(prefix, "0595qz") && FFHelper.ContainsString(_viewUrl, "info"))
                    {
                        _finalUrl = _viewUrl;

                        webBrowser.Navigate("http://www.0595qz.com/");
                        return;
                    }
                }
            }
            catch
            { }

            // Reached for every other URL, and also when the prefix check throws.
            webBrowser.Navigate(_viewUrl);
        }
        void DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_finalUrl))
            {
                webBrowser.Navigate(_finalUrl);
                _finalUrl = string.Empty;
            }
        }
        /// <summary>
        /// RemoveWebBrowserTag runs with _viewUrl both before each navigation and after it (see
        /// Navigated).
        /// </summary>
        private void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            RemoveWebBrowserTag(_viewUrl, this.Browser);
        }
        private void Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            RemoveWebBrowserTag(_viewUrl, this.Browser);
        }

        /// <summary>
        /// 查看明细房源地址
        /// </summary>
        public string ViewUrl
        {
            get { return _viewUrl; }
            set { _viewUrl = value; }
        }

        /// <summary>
        /// 释放内嵌的浏览控件
        /// </summary>
        private void DisposeBrowser()
        {
            // Each step has its own try, so a failure in one does not stop the next. Setting
            // webBrowser to null is the marker Clear uses to remove a closed form from _List.
            try
            {
                webBrowser.Dispose();
            }
            catch
            { }
            try
            {
                webBrowser = null;
            }
            catch
            { }

            try
            {
                this.Dispose();
            }
            catch
            { }
        }

        /// <summary>
        /// After each add, Clear trims the list back to this count. For example, with 7 forms the
        /// loop runs once (0 &lt; 1), disposes the oldest and leaves 6.
        /// </summary>
        private static int _MaxCount = 6;
        /// <summary>
        /// Shared by all forms, oldest first. Create adds to it under a lock on the list itself.
        /// </summary>
        private static List<HouseViewForm> _List = new List<HouseViewForm>();

        /// <summary>
        /// 显示采集房源查看
        /// </summary>
        /// <param name="websiteKey"></param>
        /// <param name="webSiteType"></param>
        /// <param name="url"></param>
        /// <param name="parentUrl"></param>
        /// <param name="title"></param>
        /// <param name="showType">0个人，1采集</param>
        public static void Show(string websiteKey, WebSiteType webSiteType, string url, string parentUrl, string title, int showType)
        {
            // GetSiteUrl returns null when no entry matches, and that null is passed on unchanged.
            var siteUrl = GetSiteUrl(websiteKey, webSiteType);
            Show(siteUrl, url, parentUrl, title, showType);
        }

        public static void Show(WebSiteUrl webSiteUrl, string url, string parentUrl, string title, int showType)
        {
            var viewForm = Create();
            Regex reg = null;
            var statusObject = new HouseListStatusObject(viewForm, webSiteUrl);

            // statusObject is never null here. Only a missing CurrentUrl hides the capture controls.
            // If the URL does not match the site pattern, the button stays visible but
            // CaptureEventHandler stays null, so clicking it does nothing.
            if (statusObject != null && statusObject.CurrentUrl != null)
            {
                // CheckIsRightUrl returns the matching pattern through reg, which is stored for
                // use by the capture hook.
                if (statusObject.CurrentUrl.WebSite.CheckIsRightUrl(url, statusObject.CurrentUrl.WebSiteType, ref reg))
                {
                    viewForm.CurrentReg = reg;
                    // The lambda captures viewForm, so the static hook receives this exact form.
                    viewForm.CaptureEventHandler = (sender1, e1) =>
                    {
                        try
                        {
                            GetHouseInfoFromBrowserHandler(viewForm);
                        }
                        catch (Exception ex)
                        {
                            RemindLogManager.Error(ex.ToString());
                        }
                    };
                }
            }
            else
            {
                viewForm.label2.Visible = false;
                viewForm.btnCapture.Visible = false;
            }

            // showType 0 selects the first title prefix. Any other value, such as 1, selects the
            // second.
            viewForm.Text = string.Format("{0} - 查看房源明细 - {1}", showType == 0 ? "个人房源" : "采集房源", title);
            viewForm.Tag = statusObject;
            // ViewUrl must be set before Nav, because Nav reads _viewUrl.
            viewForm.ViewUrl = url;
            viewForm.CurUrl = parentUrl;
            viewForm.StartChangeBgColor(viewForm.label2, HouseHelper.GetColor(0xffe396));
            viewForm.Nav();
            viewForm.Show();
        }

        public static WebSiteUrl GetSiteUrl(string websiteKey, WebSiteType webSiteType)
        {
            WebSiteUrl siteUrl = null;
            // Returns the first entry whose EnName equals the key exactly, using a case-sensitive
            // ==. Returns null when none match.
            var siteUrls = WebSiteManager.Instance.QueryWebSiteUrl(webSiteType);
            foreach (var item in siteUrls)
            {
                if (item.WebSite.EnName == websiteKey)
                {
                    siteUrl = item;
                    break;
                }
            }
            return siteUrl;
        }

        private static void Clear()
        {
            //清除已Dispose但还存在的对象
            List<HouseViewForm> disposedForms = new List<HouseViewForm>();
            // Dead forms are collected first and removed in a second loop, because removing items
            // from a List while enumerating it with foreach throws InvalidOperationException.
            foreach (var form in _List)
            {
                if (form.webBrowser == null)
                {
                    disposedForms.Add(form);
                }
            }
            foreach (var item in disposedForms)
            {
                _List.Remove(item);
            }

            //清除超过最大值前的对象
            int num = 0;
            for (num = 0; num < (_List.Count - _MaxCount); num++)
            {
                _List[0].DisposeBrowser();
                _List.RemoveAt(0);
            }

            // Forces a collection so the browsers that were just disposed are reclaimed promptly.
            GC.Collect();
        }

        /// <summary>
        /// 创建对象
        /// </summary>
        /// <returns></returns>
        public static HouseViewForm Create()
        {
            HouseViewForm form1 = new HouseViewForm();
            try
            {
                lock (_List)
                {
                    _List.Add(form1);

                    Clear();
                }
            }
            catch (Exception e)
            {
                // Errors from adding or trimming are logged, and the new form is still returned.
                RemindLogManager.Error(e.ToString());
            }

            return form1;
        }

        private void HouseViewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // DisposeBrowser nulls webBrowser, and the Clear call below uses that to drop this form
            // from _List. Close is cancelled and the window hidden.
            DisposeBrowser();
            e.Cancel = true;
            this.Hide();

            Clear();
        }

        #endregion

        #region 窗体代码

        public HouseViewForm()
        {
            InitializeComponent();
            this.Icon = ResourceManager.Icon;

            #region Toolbar
            // The capture button's image is loaded at runtime from ResourceManager instead of
            // being set in the designer.
            btnCapture.Image = ResourceManager.GetImage("Images.Toolbar.006.png");
            #endregion

            #region Event Listener

            this.btnCapture.Click += new EventHandler(btnCapture_Click);

            this.Browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(DocumentCompleted);
            this.Browser.Navigated += new WebBrowserNavigatedEventHandler(Navigated);
            this.Browser.Navigating += new WebBrowserNavigatingEventHandler(Browser_Navigating);
            #endregion

            this.ClientSize = new Size(ClientSizeWidth, ClientSizeHeight);

            // Positions the window at the bottom right of the primary screen's working area, 10 px
            // from the right edge and 30 px from the bottom. Width and Height are read after
            // ClientSize is set, so they include the window frame.
            this.Left = Screen.PrimaryScreen.WorkingArea.Width - Width - 10;
            this.Top = Screen.PrimaryScreen.WorkingArea.Height - Height - 30;
        }

        void btnCapture_Click(object sender, EventArgs e)
        {
            if (this.CaptureEventHandler != null)
            {
                this.CaptureEventHandler(sender, e);
            }
        }
        /// <summary>
        /// Replaces the reminder label's default step text.
        /// </summary>
        public void SetRemindText(string info)
        {
            this.label2.Text = info;
        }
        #region Designer Code
        private void InitializeComponent()
        {
            this.btnCapture = new HouseClient.ImageButton();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.btnCapture);
            this.pnlMain.Size = new System.Drawing.Size(752, 524);
            this.pnlMain.Controls.SetChildIndex(this.label2, 0);
            this.pnlMain.Controls.SetChildIndex(this.btnCapture, 0);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(550, 4);
            this.label2.Size = new System.Drawing.Size(183, 22);
            this.label2.Text = "第二步：点击按钮获取房源数据";
            // 
            // btnCapture
            // 
            this.btnCapture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCapture.BackColor = System.Drawing.Color.White;
            this.btnCapture.Checked = false;
            this.btnCapture.EnableChecked = true;
            this.btnCapture.FlatAppearance.BorderSize = 0;
            this.btnCapture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCapture.IsGray = true;
            this.btnCapture.Location = new System.Drawing.Point(670, 29);
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.Size = new System.Drawing.Size(60, 60);
            this.btnCapture.TabIndex = 2;
            this.btnCapture.Text = "抓取房源";
            this.btnCapture.UseVisualStyleBackColor = false;
            // 
            // HouseViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(752, 524);
            this.Name = "HouseViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "HouseViewForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HouseViewForm_FormClosing);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }

    #endregion
}
