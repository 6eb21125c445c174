/*
 * Dialog that shows a phone-number image and waits until PaserOver supplies a recognized number,
 * then lets the user correct it and search for it. Init loads the image and locks the text box and
 * OK button. PaserOver, which may be called from a non-UI thread, fills in the result and unlocks
 * both controls. OK opens a Baidu search for the text and closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI
{
    public class WaitParseImageForm : Form
    {
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.TextBox textBox_SearchKeyword;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOK;

        public string SearchKeyword;

        public WaitParseImageForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The text box keeps its designer please-wait text until PaserOver replaces it.
        /// ImageLocation loads the picture from the given URL or path.
        /// </summary>
        public void Init(string imgUrl)
        {
            this.pictureBox.ImageLocation = imgUrl;
            this.textBox_SearchKeyword.Enabled = false;
            this.btnOK.Enabled = false;

        } 

        /// <summary>
        /// A null or empty result is replaced with a prompt asking for manual entry. Each control
        /// update goes through Invoke when called off the UI thread, and the text is set before the
        /// two controls are enabled.
        /// </summary>
        public void PaserOver(string result)
        {
            if (string.IsNullOrEmpty(result))
            {
                result = "未能识别电话号码，请手动输入";
            }

            if (this.textBox_SearchKeyword.InvokeRequired)
            {
                this.textBox_SearchKeyword.Invoke(
                     new MethodInvoker(() => this.textBox_SearchKeyword.Text = result)
                         );
            }
            else
            {
                this.textBox_SearchKeyword.Text = result;
            }

            if (this.textBox_SearchKeyword.InvokeRequired)
            {
                this.textBox_SearchKeyword.Invoke(
                     new MethodInvoker(() => this.textBox_SearchKeyword.Enabled = true)
                         );
            }
            else
            {
                this.textBox_SearchKeyword.Enabled = true;
            }

            if (this.btnOK.InvokeRequired)
            {
                this.btnOK.Invoke(
                     new MethodInvoker(() => this.btnOK.Enabled = true)
                         );
            }
            else
            {
                this.btnOK.Enabled = true;
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it was opened with ShowDialog.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Does nothing while the text box is empty, which leaves the dialog open.
            if (!string.IsNullOrEmpty(this.textBox_SearchKeyword.Text))
            {
                HouseGlobal.OpenUrl("http://www.baidu.com/s?wd=" + this.textBox_SearchKeyword.Text);
                this.Close();
            }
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
            this.btnExit = new System.Windows.Forms.Button();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.textBox_SearchKeyword = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnExit
            // 
            this.btnExit.ForeColor = System.Drawing.Color.Black;
            this.btnExit.Location = new System.Drawing.Point(272, 55);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(50, 23);
            this.btnExit.TabIndex = 1;
            this.btnExit.Text = "取消";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(14, 8);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(197, 38);
            this.pictureBox.TabIndex = 2;
            this.pictureBox.TabStop = false;
            // 
            // textBox_SearchKeyword
            // 
            this.textBox_SearchKeyword.Location = new System.Drawing.Point(14, 55);
            this.textBox_SearchKeyword.Name = "textBox_SearchKeyword";
            this.textBox_SearchKeyword.Size = new System.Drawing.Size(197, 21);
            this.textBox_SearchKeyword.TabIndex = 3;
            this.textBox_SearchKeyword.Text = "正在分析电话号码，请稍等......";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 93);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(227, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "手机号智能识别结果,如有错误请手动修改";
            // 
            // btnOK
            // 
            this.btnOK.ForeColor = System.Drawing.Color.Black;
            this.btnOK.Location = new System.Drawing.Point(218, 55);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(50, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // WaitParseImageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.SandyBrown;
            this.ClientSize = new System.Drawing.Size(334, 117);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_SearchKeyword);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.btnExit);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitParseImageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "正在分析电话号码";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
