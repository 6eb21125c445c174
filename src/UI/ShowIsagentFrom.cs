/*
 * Window with an embedded browser that runs a Baidu search for a listing's contact phone number,
 * titled as a check of whether the number belongs to an agent. Show only sets the title and starts
 * navigation; it does not display the form, so the caller must do that.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI
{
    public class ShowIsagentFrom : Form
    {
        private System.Windows.Forms.WebBrowser webBrowser;

        public ShowIsagentFrom()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Navigate loads asynchronously, so the page appears after Show returns. A null
        /// ContacterTelNO concatenates as an empty string, giving an empty query.
        /// </summary>
        public void Show(RemindHouseInfo pageData)
        {
            this.Text = "验证 " + pageData.ContacterTelNO + " 是否为中介";
            this.webBrowser.Navigate("http://www.baidu.com/s?wd=" + pageData.ContacterTelNO);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(701, 530);
            this.webBrowser.TabIndex = 0;
            // 
            // ShowIsagentFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(701, 530);
            this.Controls.Add(this.webBrowser);
            this.Name = "ShowIsagentFrom";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ShowIsagentFrom";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
