/*
 * Hosts an embedded WebBrowser for viewing house pages, with a label near the top right that can
 * be made to flash. Nav is an empty virtual hook. RemoveWebBrowserTag clears link targets in the
 * loaded document. StartChangeBgColor owns a single timer, which Dispose releases along with the
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 内嵌浏览器查看房源网页的窗体
    /// </summary>
    public class HouseListForm : Form
    {
        protected Panel pnlMain;
        protected Label label2;
        protected WebBrowser webBrowser;
        private Timer _bgColorTimer;

        public HouseListForm()
        {
            InitializeComponent();
        }

        public WebBrowser Browser
        {
            get { return webBrowser; }
        }

        /// <summary>
        /// 来源页网址
        /// </summary>
        public string CurUrl { get; set; }

        /// <summary>
        /// Empty here; it is virtual so a derived form can supply its own navigation.
        /// </summary>
        public virtual void Nav()
        {
        }

        /// <summary>
        /// 去掉已加载页面中链接的 target, 让网页在本窗体中打开
        /// </summary>
        public void RemoveWebBrowserTag(string url, WebBrowser browser)
        {
            // Any exception from the DOM walk is logged together with the url and then swallowed,
            // so callers never see it.
            try
            {
                // When no page is loaded yet, the method returns without doing anything.
                if (browser == null || browser.Document == null)
                {
                    return;
                }
                foreach (HtmlElement a in browser.Document.GetElementsByTagName("a"))
                {
                    // Only anchors with a non-empty target are changed. Blanking the target lets
                    // the link open in this form's browser.
                    if (!string.IsNullOrEmpty(a.GetAttribute("target")))
                    {
                        a.SetAttribute("target", string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("RemoveWebBrowserTag error " + url, ex);
            }
        }

        /// <summary>
        /// 标签的背景色在指定颜色和原来的颜色之间闪烁
        /// </summary>
        public void StartChangeBgColor(Label label, Color color)
        {
            Color oldColor = label.BackColor;
            // Only one flashing timer exists at a time. A repeat call disposes the previous timer
            // before creating a new one, so two timers never toggle the label against each other.
            if (_bgColorTimer != null)
            {
                _bgColorTimer.Dispose();
            }
            _bgColorTimer = new Timer();
            _bgColorTimer.Interval = 500;
            _bgColorTimer.Tick += (sender, e) =>
            {
                // Every 500 ms the label toggles. If it currently shows color, it goes back to the
                // colour captured at the call; otherwise it switches to color.
                label.BackColor = label.BackColor == color ? oldColor : color;
            };
            _bgColorTimer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _bgColorTimer != null)
            {
                _bgColorTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlMain = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.label2);
            this.pnlMain.Controls.Add(this.webBrowser);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(752, 524);
            this.pnlMain.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Location = new System.Drawing.Point(550, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(183, 22);
            this.label2.TabIndex = 1;
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // webBrowser
            // 
            this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowser.Location = new System.Drawing.Point(0, 95);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(752, 429);
            this.webBrowser.TabIndex = 0;
            // 
            // HouseListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(752, 524);
            this.Controls.Add(this.pnlMain);
            this.Name = "HouseListForm";
            this.Text = "HouseListForm";
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
