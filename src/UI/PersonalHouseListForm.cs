/*
 * Shows stored personal house listings in an embedded WebBrowser whose page is generated as HTML
 * strings and wired back to C# click handlers. LoadData marshals onto the UI thread and creates or
 * reuses the browser. Then LoadHouseData, BuildHtml and BindEvent query the data layer with
 * _searchArgs, render the body and bind handlers by element name or id. Filter, pager, search and
 * bulk handlers change _searchArgs or the database and call LoadData again. Spider notifications
 * update the new-house counter or patch single item tables in place, and _currPageHouseDic is the
 * id lookup that every per-item action uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using mshtml;
using HouseClient.WebInfoExtracter.UI.HouseList;
using System.Reflection;
using System.Threading;
using HouseCommon;
using HouseClient.WebInfoExtracter.Extracter_Bll;
using HouseClient.WebInfoExtracter.Properties;
using HouseClient.WebInfoExtracter.SpiderControl;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// The visible content is a single docked WebBrowser inside mainPanel. LoadData creates that
    /// browser at run time rather than InitializeComponent, and replaces it after several reloads.
    /// </summary>
    public class PersonalHouseListForm : Form
    {
        #region 字段

        /// <summary>
        /// Counts houses reported by GetNewHouseDataHandler since the page was last rebuilt. It is
        /// incremented with Interlocked from the spider callbacks and reset to zero by
        /// LoadDataToBrowser and the manual refresh link. SetNewHouseCount shows it on the page,
        /// capped as 999+.
        /// </summary>
        private int _newHouseDataCount = 0;             // 有新房源的条数
        /// <summary>
        /// Threshold for automatic refresh. When auto refresh is on in ExtracterConfig, the
        /// new-house callback that brings _newHouseDataCount to 10 or more reloads the page. The
        /// same value is printed in the radio button label.
        /// </summary>
        private int _autRefOfNewCount = 10;             // 获取指定条数的新房源时自动刷新
        /// <summary>
        /// Counts reloads served by the current browser instance. LoadData increments it only when
        /// a browser already exists; once it exceeds 5, the browser is disposed, a new one is
        /// created and the counter returns to 0. Trace: the first load creates the browser, loads
        /// two to six reuse it with counts 1 to 5, and the seventh load sees 6 and recreates it.
        /// </summary>
        private int _loadDataCount = 0;                 // 加载房源页的次数
        /// <summary>
        /// CSS text built once in the constructor and injected as a stylesheet by the
        /// DocumentCompleted handler in CreateWebBrowser.
        /// </summary>
        private string _style = string.Empty;
        /// <summary>
        /// JavaScript placed in the page head by CreateWebBrowser. The inline handlers that
        /// BuildHtml writes call these functions, and LoadDataToBrowser invokes InitDivKeywords, so
        /// the script must be present before the body is used.
        /// </summary>
        private string _script =string.Empty;

        private Panel mainPanel;

        /// <summary>
        /// Exposes the panel that hosts the browser; CreateWebBrowser adds each new WebBrowser to
        /// its Controls.
        /// </summary>
        public Panel MainPanel
        {
            get
            { return mainPanel; }
        
        }

        private IContainer components = null;

        /// <summary>
        /// The browser showing the list. It is null until the first LoadData, and the spider
        /// callbacks return early while it is null. LoadData swaps it for a new instance after
        /// repeated reloads, so the handlers read the field at call time instead of keeping their
        /// own reference.
        /// </summary>
        private WebBrowser _wb_HouseList = null;

        /// <summary>
        /// Agent-check window; IsAgent_Click closes the previous instance and assigns a new one on
        /// every click, so at most one created by this form is open.
        /// </summary>
        private ShowIsagentFrom _showIsagentFrom = new ShowIsagentFrom();

        /// <summary>
        /// Monitor window, replaced the same way by Monitor_Click on each click.
        /// </summary>
        private MonitorForm _monitorForm = new MonitorForm();

        /// <summary>
        /// Export window, replaced by ExportData_Click on each click and initialized before it is
        /// shown.
        /// </summary>
        private ExportExcelForm _exportExcelForm = new ExportExcelForm();

        /// <summary>
        /// Records on the displayed page, keyed by HouseId. LoadHouseData refills it on each load,
        /// and GetDetailedHouseInfoHandler overwrites entries when details arrive. The per-item
        /// handlers, Delete and SetHasRead look houses up here, so an id that is not on the current
        /// page is silently ignored.
        /// </summary>
        private Dictionary<int, RemindHouseInfo> _currPageHouseDic = null;

        /// <summary>
        /// Placeholder shown in the keyword box when no keyword is set. SetInputKeyword writes it,
        /// the script function txtKeywordOnclick clears the box when the box holds it, and
        /// ButSearch_Click maps it back to an empty keyword. All three depend on this one string.
        /// </summary>
        private string _defTxtKeywordValue = "输入搜索内容";

        /// <summary>
        /// Current spider type, filters, keyword and page number. It outlives every reload: the
        /// handlers change it and call LoadData, and LoadHouseData and BuildHtml read it.
        /// </summary>
        private SearchArgs _searchArgs = new SearchArgs();

        private object _webBrowserLock = new object();

        /// <summary>
        /// The refresh link of the page currently loaded. BuildHtml reassigns it after every
        /// rebuild, because replacing the body discards the previous element.
        /// </summary>
        private HtmlElement _aRefreshNewHouseHE;

        /// <summary>
        /// Container for the shortcut keyword list. BuildHtml also refreshes it after every
        /// rebuild, and SetShortcutOfKeywords does nothing while it is null.
        /// </summary>
        private HtmlElement _divShortcutOfKeywordsHE;

        #endregion 字段



        #region 创建个人房源查询窗口事件

        public event ShowHouseViewDetailForPersonalHouse ShowHouseViewDetailForPersonalHouse;

        #endregion 创建个人房源查询窗口事件



        /// <summary>
        /// Only prepares the CSS and script strings and subscribes to spider notifications. The
        /// browser and the page are created later by LoadData, which the Load event triggers.
        /// </summary>
        public PersonalHouseListForm()
        {
            InitializeComponent();

            #region 添加样式

            // Resource image paths are concatenated into the url(...) values when the form is
            // constructed. The ids and classes styled here, such as keywords352, condmenu,
            // newhuosecount, shortcutofkeywords, config and pager, match the markup written by
            // BuildHtml.
            _style = @"
                            <style>
                                    body
                                    {
                                        font-size: 12px;
                                        font-family: Arial,Helvetica, '宋体' ,sans-serif;
                                        color: #333;
                                        background: #fff;
                                        margin: 0;
                                    }
                                    form
                                    {
                                        margin: 0;
                                        padding: 0;
                                    }
                                    a:link
                                    {
                                        color: #0041D9;
                                        text-decoration: none;
                                        outline: none;
                                    }
                                    a:visited
                                    {
                                        color: #0041D9;
                                        text-decoration: none;
                                        outline: none;
                                    }
                                    a:hover
                                    {
                                        color: #f60;
                                        text-decoration: underline;
                                        outline: none;
                                    }
                                    a:active
                                    {
                                        color: #0041D9;
                                        text-decoration: none;
                                        outline: none;
                                    }
                                    a
                                    {
                                        cursor: pointer;
                                    }
                                    img
                                    {
                                        border: none;
                                    }
                                    #container
                                    {
                                        width: 970px;
                                        margin: auto;
                                        z-index: 0;
                                        float: left;
                                        position: relative;
                                    }
                                    div.container
                                    {
                                        margin-left: 55px;
                                    }
                                    div.search-result2
                                    {
                                        display: block;
                                    }
                                    div.keywords352
                                    {
                                        position: relative;
                                        background: url('" + Resources.filter_Path + @"') 0 0 repeat-x;
                                        height: 34px;
                                        padding-left: 13px;
                                        margin-bottom: 0;
                                        border-right: 1px solid #EBEBEB;
                                        border-left: 1px solid #EBEBEB;
                                    }
                                    div.keywords352 .keywordform
                                    {
                                        float: left;
                                        margin-top: 5px;
                                        padding-left: 20px;
                                        position: relative;
                                    }
                                    div.keywords352 .kw
                                    {
                                        height: 14px;
                                        border: 1px #999 solid;
                                        width: 180px;
                                        padding: 3px 2px 2px 2px;
                                        color: #999;
                                    }
                                    div.keywords352 .kw.typing
                                    {
                                        color: #000;
                                    }
                                    div.keywords352 .kw.default
                                    {
                                        color: #EB6100;
                                    }
                                    div.keywords352 .search
                                    {
                                        font-size: 12px;
                                        line-height: 12px;
                                        font-size: 12px;
                                        line-height: 12px;
                                        padding-top: 2px;
                                        width: 47px;
                                        height: 21px;
                                        overflow: hidden;
                                        text-indent: -9999px;
                                        background: url('" + Resources.list_searchbar_bg3_Path + @"') no-repeat left -213px;
                                        border: none;
                                        cursor: pointer;
                                    }
                                    div.keywords352 .asline
                                    {
                                        float: left;
                                        position: relative;
                                        margin-top: 7px;
                                        margin-left: 10px;
                                        height: 20px;
                                        border-left: 1px solid #DDD;
                                        border-right: 1px solid #FFF;
                                    }
                                    #condmenu
                                    {
                                        font-size: 12px;
                                        float: left;
                                        padding-left: 2px;
                                    }
                                    #condmenu a
                                    {
                                        float: left;
                                        position: relative;
                                        margin-top: 10px;
                                        margin-right: 9px;
                                        white-space: nowrap;
                                        color: #0041D9;
                                    }
                                    #condmenu strong
                                    {
                                        float: left;
                                        position: relative;
                                        margin-top: 10px;
                                        margin-right: 9px;
                                        color: #eb6100;
                                    }
                                    #newhuosecount
                                    {
                                        font-size: 12px;
                                        float: right;
                                        /*margin-left: 40px;*/
                                        margin-top: 5px;
                                        width: 360px;
                                        /*background-color:Green*/
                                    }
                                    #newhuosecount strong
                                    {
                                        margin-top: 10px;
                                        margin-left: 3px;
                                        margin-right: 3px;
                                        color: #eb6100;
                                    }
                                    div.fcklinks
                                    {
                                        border-right: 1px solid #EBEBEB;
                                        border-left: 1px solid #EBEBEB;
                                        border-bottom: 1px solid #EBEBEB;
                                    }
                                    .condition_links2
                                    {
		                            /*
                                        position: relative;
                                        z-index: 150;
		                            */
                                        width: 968px;
                                        margin-bottom: 9px;
                                    }
                                    .condition_link2_def
                                    {
                                        margin-top: 0;
                                    }
                                    .condition_link2_metro
                                    {
                                        margin-top: 8px;
                                        background-color: #fff;
                                    }
                                    .condition_append
                                    {
                                        position: relative;
                                        width: 968px;
                                        height: 32px;
                                        border-bottom: 1px solid #e0e0e0;
                                    }
                                    .condition_append_top
                                    {
                                        margin-top: 8px;
                                        background: url('" + Resources.filter_bg_5x150_Path + @"') repeat-x bottom;
                                    }
                                    .condition_append_bottom
                                    {
                                        background-color: #fff;
                                        border-top: none;
                                    }
                                    .condition_append .search_mode_icon
                                    {
                                        width: 20px;
                                        height: 20px;
                                        position: relative;
                                        left: 14px;
                                        top: 5px;
                                    }
                                    .condition_links2 .search_mode_icon
                                    {
                                        width: 20px;
                                        height: 20px;
                                        position: absolute;
                                        left: 14px;
                                        top: 10px;
                                    }
                                    .condition_links2 a:hover
                                    {
                                        color: #eb6100;
                                        background: transparent;
                                    }
                                    .condition_append .condition_title1 a:link, .condition_append .condition_title1 a:visited
                                    {
                                        color: #000;
                                    }
                                    .condition_append .container1 a:hover, .condition_append .condition_title1 a:hover
                                    {
                                        text-decoration: underline;
                                    }
                                    .condition_links2 div
                                    {
                                        line-height: 25px;
                                        line-height: 24px;
                                        font-size: 12px;
                                        color: #0041D9;
                                    }
                                    .condition_links2 div.condition_title
                                    {
                                        position: absolute;
                                        left: 15px;
                                        width: 42px;
                                        color: #000;
                                    }
                                    .condition_links2 div strong
                                    {
                                        margin-right: 12px;
                                        margin-right: 9px;
                                        color: #eb6100;
                                    }
                                    .condition_links2 div a, .condition_append div a
                                    {
                                        margin-right: 12px;
                                        margin-right: 9px;
                                        white-space: nowrap;
                                    }
                                    .condition_links2 div.sub
                                    {
                                        margin-left: 55px;
                                        padding: 0 0 0 6px;
                                        border: 1px solid #dbdbdb;
                                        margin-right: 10px;
                                    }
                                    .conditionLink_indep
                                    {
                                        border-right: 1px solid #EBEBEB;
                                        border-left: 1px solid #EBEBEB;
                                        margin-bottom: 0;
                                    }
                                    div.condition_fake_indep
                                    {
                                        border-left: 1px solid #EBEBEB;
                                        border-right: 1px solid #EBEBEB;
                                        height: 9px;
                                        overflow: hidden;
                                    }
                                    .condition_links2 div.containerprice
                                    {
                                        margin-left: 55px;
                                    }
                                    .condition_links2 div.containerprice a
                                    {
                                        margin-right: 6px;
                                        margin-right: 4px;
                                        margin-right: 2px;
                                    }
                                    .condition_links2 div.containerprice .pricecond
                                    {
                                        line-height: 26px;
                                    }
                                    .condition_links2 div.containerprice .pricecond input
                                    {
                                        width: 32px;
                                        width: 26px;
                                        height: 16px;
                                    }
                                    .condition_links2 div.containerprice .pricecond input.smit
                                    {
                                        width: 36px;
                                        width: 35px;
                                        padding-left: 2px;
                                        width: 33px;
                                        height: 22px;
                                        padding-top: 2px;
                                    }
                                    .isagent
                                    {
                                        color: blue;
                                        text-decoration: underline;
                                        cursor: pointer;
                                    }
                                    .title
                                    {
                                        font-weight: normal;
                                        font-size: 12px;
                                        color: blue;
                                        text-decoration: underline;
                                        cursor: pointer;
                                    }
                                    .contactus
                                    {
                                        margin-top: 30px;
                                        margin-left: 10px;
                                        margin-right: 20px;
                                        float: left;
                                        font-size: 12px;
                                        color:Gray;
                                    }
                                    .pager
                                    {
                                        margin-top: 30px;
                                        margin-left: 10px;
                                        margin-right: 20px;
                                        float: right;
                                        font-size: 12px;
                                    }
                                    .pager a
                                    {
                                        color: #0041D9;
                                    }
                                    .config
                                    {
                                        float: left;
                                        position: relative;
                                        width: 200px;
                                        border: 5px solid #EBEBEB;
                                        margin-top: 2px;
                                        margin-left: 30px;
                                        padding-top: 20px;
                                        padding-bottom: 30px;
                                        font-size: 12px;
                                    }
                                    .config .configbut
                                    {
                                        padding-top: 20px;
                                        padding-left: 50px;
                                    }
                                    .config .configmsg
                                    {
                                        margin-top: 40px;
                                        margin-left: 15px;
                                        margin-right: 6px;
                                    }
                                    .config a
                                    {
                                        color: #0041D9;
                                        text-decoration: underline;
                                    }
                                    
                                    .shortcutofkeywords
                                    {
                                        position: absolute;
                                        left: 20px;
                                        top: 21px;
                                        width: 300px;
                                        background-color: #FFF;
                                        border: 1px solid black;
                                        z-index: 9;
                                        font-size: 12px;
                                        display: none;
                                    }
                                </style>
                                
                            ";

            #endregion 添加样式



            #region 添加脚本

            // InitDivKeywords sizes the keyword dropdown to the text box and positions it next to
            // the box. showControl toggles an element's display. searchForShortcutofkeywords fills
            // the box and clicks but_Search, so the C# ButSearch_Click handler runs. moveoverItem
            // and moveoutItem highlight an item table and show or hide its span_item_oper_ action
            // links.
            _script = @"
                            function txtKeywordOnclick(defaultValue) {
                                var v = document.getElementById(""txt_Keyword"").value;
                                if (defaultValue == v) {
                                    document.getElementById(""txt_Keyword"").value = """";   
                                }
                            }

                            function InitDivKeywords() {
                                var div_Keywords = document.getElementById('div_Keywords');
                                var txt_Keyword = document.getElementById('txt_Keyword');
                                div_Keywords.style.width = txt_Keyword.offsetWidth;
                                div_Keywords.style.top = txt_Keyword.style.top + 22;
                                div_Keywords.style.left = txt_Keyword.style.left + 20;
                            }

                            function showControl(divId,isShow) {
                                if (isShow) {
                                    document.getElementById(divId).style.display = 'block';
                                }
                                else
                                {
                                    document.getElementById(divId).style.display = 'none';
                                }
                            }

                            function searchForShortcutofkeywords(txt) {
                                showControl('div_Keywords',false);
                                document.getElementById('txt_Keyword').value = txt;
                                document.getElementById('but_Search').click();
                            }


                            function moveoverItem(id)
                            {
                                document.getElementById('Table_DataItem_'+id).style.backgroundColor='#d2ffa6';
                                if(document.getElementById('span_item_oper_'+id) != null)
                                {
                                    document.getElementById('span_item_oper_'+id).style.display = '';
                                }
                            }

                            function moveoutItem(id)
                            {
                                document.getElementById('Table_DataItem_'+id).style.backgroundColor='';
                                if(document.getElementById('span_item_oper_'+id) != null)
                                {
                                    document.getElementById('span_item_oper_'+id).style.display = 'none';
                                }
                            }

                            ";

            #endregion 添加脚本



            #region 处理事件

            // This is an assignment, not +=, so this form becomes the single receiver of
            // unread-count updates and replaces any callback set before it.
            UnreadHouse.SetUnreadCountAct = new Action<SpiderType>(SetUnreadCount);
            // These handlers can arrive from other threads. Each one counts with Interlocked or
            // marshals through _wb_HouseList.Invoke, and each returns early while no browser has
            // been created yet.
            SpiderManager.GetNewHouseDataHandler += new Action<RemindHouseInfo>(GetNewHouseDataHandler);
            SpiderManager.GetDetailedHouseInfoHandler += new Action<RemindHouseInfo>(GetDetailedHouseInfoHandler);
            SpiderManager.GetDetailedInBlackListHandler += new Action<RemindHouseInfo>(GetDetailedInBlackListHandler);

            #endregion 处理事件
        }

        /// <summary>
        /// Disposes the designer container if one exists, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only mainPanel is created here, docked to fill the form; CreateWebBrowser adds the
        /// WebBrowser at run time. Load is wired to PersonalHouseListForm_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(1331, 622);
            this.mainPanel.TabIndex = 0;
            // 
            // PersonalHouseListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1331, 622);
            this.Controls.Add(this.mainPanel);
            this.Name = "PersonalHouseListForm";
            this.Text = "HouseListForm";
            this.Load += new System.EventHandler(this.PersonalHouseListForm_Load);
            this.ResumeLayout(false);
        }

        #region 加载数据


        /// <summary>
        /// The first render happens on Load, when the form's window handle exists, so the Invoke
        /// inside LoadData can run.
        /// </summary>
        private void PersonalHouseListForm_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            // Entry point for every reload, callable from any thread. It waits for the form handle
            // and then runs the rest on the UI thread through Invoke. A new browser builds its
            // page from DocumentCompleted, because the blank document and injected script must
            // exist first; a reused browser is rebuilt at once. Exceptions are logged and the body
            // is replaced by an error message with a repair button.
            try
            {
                // Invoke needs a window handle, so this loop blocks the calling thread in 2 ms
                // steps until the handle has been created.
                while (!this.IsHandleCreated)
                {
                    Thread.Sleep(2);
                }

                this.Invoke(new MethodInvoker(() =>
                {
                    if (_wb_HouseList != null)
                    {
                        _loadDataCount++;

                        // After more than five reuses the browser is thrown away. Dispose failures
                        // are ignored, because the field is cleared and a new instance is created
                        // regardless.
                        if (_loadDataCount > 5)
                        {
                            try
                            {
                                _wb_HouseList.Dispose();
                            }
                            catch
                            {
                            }

                            _wb_HouseList = null;
                            _loadDataCount = 0;
                        }
                    }

                    if (_wb_HouseList == null)
                    {
                        // CreateWebBrowser subscribes its own DocumentCompleted handler before
                        // this one, and handlers run in subscription order. The stylesheet and
                        // script are therefore in place when LoadDataToBrowser builds the body and
                        // calls InitDivKeywords.
                        _wb_HouseList = CreateWebBrowser();
                        _wb_HouseList.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler((object sender, WebBrowserDocumentCompletedEventArgs e) =>
                        {
                            try
                            {
                                LoadDataToBrowser();
                            }
                            catch
                            {
                                // 此时已在LoadData的catch之外: LoadDataToBrowser已记录错误, 这里同样显示修复按钮
                                try
                                {
                                    _wb_HouseList.Document.Body.InnerHtml = "房源采集时发生错误请联系客服(QQ: 100000001). 您也可以点击<input type=\"button\" name=\"but_DeleteDB\" value=\"修复\" />重新采集.";
                                    _wb_HouseList.Document.GetElementById("but_DeleteDB").Click += new HtmlElementEventHandler(DeleteDb_Click);
                                }
                                catch
                                {
                                }
                            }
                        });
                    }
                    else
                    {
                        // A reused browser already holds the style and script, so the body is
                        // rebuilt immediately on the UI thread.
                        LoadDataToBrowser();
                    }
                }));
            }
            catch (Exception ex)
            {
                // Reached when the wait, the Invoke or an immediate rebuild throws. Errors raised
                // later inside the DocumentCompleted lambda are handled by that lambda's own
                // catch.
                RemindLogManager.Error(ex.ToString());

                try
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // The repair button's Click runs DeleteDb_Click, which recreates the
                        // database and reloads. If _wb_HouseList is null or has no document, the
                        // surrounding catch swallows the failure and only the log entry remains.
                        _wb_HouseList.Document.Body.InnerHtml = "房源采集时发生错误请联系客服(QQ: 100000001). 您也可以点击<input type=\"button\" name=\"but_DeleteDB\" value=\"修复\" />重新采集.";
                        HtmlElement butDeleteDbHE = _wb_HouseList.Document.GetElementById("but_DeleteDB");
                        butDeleteDbHE.Click += new HtmlElementEventHandler(DeleteDb_Click);
                    }));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadDataToBrowser()
        {
            // The steps depend on this order. BuildHtml renders from the dictionary LoadHouseData
            // just filled, BindEvent needs the new elements, and InitDivKeywords needs the keyword
            // elements to exist. Errors are logged and rethrown, so the caller's catch can show
            // the repair message.
            try
            {
                LoadHouseData();
                BuildHtml();
                BindEvent();
                // The rebuilt page reflects the houses stored so far, so the pending counter
                // restarts and the number shown is updated to match.
                _newHouseDataCount = 0;     // 消除总数
                SetNewHouseCount();
                _wb_HouseList.Document.InvokeScript("InitDivKeywords");
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// 获取当前页的数据
        /// </summary>
        private void LoadHouseData()
        {
            // Queries the data layer with the current _searchArgs and replaces the dictionary
            // contents. The same instance is kept and cleared rather than replaced. A null result
            // leaves the page without items, and a duplicate HouseId keeps the last record.
            List<RemindHouseInfo> houseDatas = DataAccess.GetHouseInfoList(_searchArgs);

            if (_currPageHouseDic == null)
            {
                _currPageHouseDic = new Dictionary<int, RemindHouseInfo>();
            }

            _currPageHouseDic.Clear();
            if (houseDatas != null)
            {
                foreach (RemindHouseInfo item in houseDatas)
                {
                    _currPageHouseDic[item.HouseId] = item;
                }
            }
        }

        /// <summary>
        /// 生成房源列表的HTML内容
        /// </summary>
        private void BuildHtml()
        {
            // Renders the whole body as one string and assigns it to Body.InnerHtml, which
            // discards every element and handler of the previous page. The ids and name attributes
            // written here are what BindEvent, the Set methods and the script functions look up.
            // After the assignment it re-reads the two cached elements and fills in the keyword
            // box, status message and shortcut list.
            StringBuilder strBuilder = new StringBuilder();

            #region base

            strBuilder.Append("<a name=\"top\"></a>");
            strBuilder.Append("       <div id=\"container\" >");
            strBuilder.Append("           <div id=\"content\">");
            strBuilder.Append("               <!-- 找房条件 -->");

            strBuilder.Append("               <!-- 更多筛选条件-->");
            strBuilder.Append("               <div class=\"search-result2\" style=\"z-index: 99;\">");
            strBuilder.Append("                   <div class=\"keywords352\" id=\"keywords\">");
            strBuilder.Append("                       <div id=\"condmenu\">");
            // BindEvent binds the anchors this markup yields by name. HouseOfSpiderTypeArgs_Click
            // expects an index attribute on the site-type anchors, and SetUnreadCount looks for
            // span_SpiderTypeArgs_ ids.
            strBuilder.Append(this._searchArgs.SpiderTypeArgs.ToHtml());
            strBuilder.Append("                       </div>");
            strBuilder.Append("                       <div class=\"asline\">");
            strBuilder.Append("                       </div>");
            strBuilder.Append("                       <div id=\"ls_form_apf_id_14\" class=\"keywordform\">");
            // Clicking the keyword box clears the placeholder, mousedown opens the shortcut
            // dropdown and blur hides it. Its value is left empty here; SetInputKeyword sets it
            // after the body is assigned.
            strBuilder.Append("                           <input id=\"txt_Keyword\" type=\"text\" maxlength=\"30\" name=\"kw\" class=\"kw\" value=\"\"  style=\"height: 20px;\" onclick=\"txtKeywordOnclick('" + _defTxtKeywordValue + "')\" onblur=\"showControl('div_Keywords',false)\" onmousedown=\"showControl('div_Keywords',true)\" />");
            strBuilder.Append("                           <input id=\"but_Search\" type=\"submit\" class=\"search\" value=\"搜索\" />");
            // Hovering the dropdown removes the text box's onblur, so clicking an entry does not
            // hide the dropdown before the click registers. Leaving the dropdown restores onblur.
            strBuilder.Append("                           <div id=\"div_Keywords\" class=\"shortcutofkeywords\" onmouseover=\"document.getElementById('txt_Keyword').onblur=null\" onmouseout=\"document.getElementById('txt_Keyword').onblur=function(){ showControl('div_Keywords',false);}\" >");
            strBuilder.Append("                               <div style=\"margin-left: 3px; margin-top: 5px;\">");
            strBuilder.Append("                               </div>");
            strBuilder.Append("                               <div id=\"div_ShortcutOfKeywords\">");
            strBuilder.Append("                               </div>");
            strBuilder.Append("                               <div style=\"margin-left: 3px; margin-top: 3px; margin-bottom: 20px;\">");
            strBuilder.Append("                               </div>");
            strBuilder.Append("                           </div>");
            strBuilder.Append("                       </div>");
            strBuilder.Append("                       <div id=\"newhuosecount\">");
            // The counter value at build time. Later changes go through SetNewHouseCount, which
            // finds this strong element by its id.
            strBuilder.Append("                           有新房源<strong id=\"strong_NewHuoseCount\">" + _newHouseDataCount + "</strong>条");
            strBuilder.Append("                           (");
            // Which radio starts checked follows ExtracterConfig.IsAutRefForGetNewHouse.
            // RefreshNewHouseType_Click reads the value attribute: 1 for automatic, 0 for manual.
            strBuilder.Append("                           <input type=\"radio\" name=\"radio_RefreshNewHouseType\" id=\"radio_RefreshNewHouseType_1\" value=\"1\" " + (ExtracterConfig.IsAutRefForGetNewHouse ? "checked" : "") + " />" + _autRefOfNewCount + "条后自动刷新 ");
            strBuilder.Append("                           <input type=\"radio\" name=\"radio_RefreshNewHouseType\" id=\"radio_RefreshNewHouseType_0\" value=\"0\" " + (ExtracterConfig.IsAutRefForGetNewHouse ? "" : "checked") + "/>手动刷新");
            strBuilder.Append("                           <a id=\"a_RefreshNewHouse\" style=\"" + RefreshNewHouseStyle(!ExtracterConfig.IsAutRefForGetNewHouse) + "\" > 立即刷新</a>");
            strBuilder.Append("                           )");
            strBuilder.Append("                       </div>");
            strBuilder.Append("                  </div>");
            strBuilder.Append("               </div>");
            strBuilder.Append("               <!-- 筛选条件-->    ");
            strBuilder.Append("               <div class=\"fcklinks\">");
            strBuilder.Append("                   <div style=\"height: 8px; *height: 10px;\">");
            strBuilder.Append("                       <span></span>");
            strBuilder.Append("                   </div>");
            strBuilder.Append("                   <div class=\"condition_links2 condition_link2_def\" id=\"panel_apf_id_13\">");
            // Filter links and custom range inputs. BindEvent binds anchors by names such as
            // HouseOfAreaArgs and binds button inputs with the price, area or floor names. The
            // handlers read index, or the start and end inputs whose ids HouseArgs derives from
            // the name.
            strBuilder.Append(this._searchArgs.HouseArgs.ToHtml());
            strBuilder.Append("                   </div>");
            strBuilder.Append("                   <div class=\"condition_fake_352\">");
            strBuilder.Append("                   </div>");
            strBuilder.Append("               </div>");
            strBuilder.Append("           </div>");
            strBuilder.Append("           <!-- 客服 -->");
            strBuilder.Append("           <div class=\"contactus\">");
            strBuilder.Append("               如有<b>中介</b>、<b>信息不准确</b>的房源，或是您认为<b>需要改进</b>、<b>增加采集网站</b>，请您联系QQ：100000001");
            strBuilder.Append("           </div>");
            strBuilder.Append("           <!-- 分页显示 -->");
            strBuilder.Append("           <div class=\"pager\">");
            // The pager is rendered above and below the list. BindEvent binds both copies, because
            // it matches every anchor named Pager, and Pager_Click reads the pageindex attribute.
            strBuilder.Append(this._searchArgs.PagerArgs.ToHtml());
            strBuilder.Append("           </div>");
            strBuilder.Append("           <!-- 数据显示 -->");
            strBuilder.Append("           <div style=\"clear:both;\" />");
            strBuilder.Append("               <div id=\"data\" style=\"margin-top: 20px; margin-left: 10px;font-size: 12px;\">");
            // Items are emitted in the dictionary's enumeration order, each preceded by a
            // horizontal rule.
            foreach (RemindHouseInfo pageData in this._currPageHouseDic.Values)
            {
                // Records without SpiderWebsite are skipped, because both item builders read
                // SpiderWebsite.WebsiteName.
                if (pageData.SpiderWebsite == null)
                {
                    continue;
                }

                strBuilder.Append("   <hr />");
                // Simple records have no details yet and get a placeholder cell.
                // GetDetailedHouseInfoHandler swaps in the detailed table when the details arrive.
                if (pageData.IsSimple)
                {
                    strBuilder.Append(BuildSimpleDataItem(pageData));
                }
                else
                {
                    strBuilder.Append(this.BuildDetailedDataItem(pageData));
                }
            }
            strBuilder.Append("       <hr />");
            strBuilder.Append("   </div>");
            strBuilder.Append("</div>");
            strBuilder.Append("           <!-- action -->");
            strBuilder.Append("           <div style=\"float: left; margin-top: 25px;font-size: 12px;\">");
            strBuilder.Append("               <span style=\"padding-left: 10px;\">");
            // Bulk controls. The select-all box and the two buttons act on every checkbox named
            // cbox_DataItme and read its houseId attribute.
            strBuilder.Append("                   <input type=\"checkbox\" id=\"cbox_SelectAll\" />全选");
            strBuilder.Append("               </span>");
            strBuilder.Append("               <span style=\"padding-left: 10px;\">");
            strBuilder.Append("                   <input type=\"button\" value=\"删除\" id=\"but_Delete\" />");
            strBuilder.Append("               </span>");
            strBuilder.Append("               <span style=\"padding-left: 10px;\">");
            strBuilder.Append("                   <input type=\"button\" value=\"设为已读\" id=\"but_SetHasRead\" />");
            strBuilder.Append("               </span>");
            strBuilder.Append("           </div>");
            strBuilder.Append("           <!-- 分页显示 -->  ");
            strBuilder.Append("           <div class=\"pager\">");
            strBuilder.Append(this._searchArgs.PagerArgs.ToHtml());
            strBuilder.Append("           </div>");
            strBuilder.Append("       </div>");

            #endregion base



            #region 提醒功能

            // BindEvent binds these side panel links by their name attributes, and
            // SetSpiderStatusMsg fills div_SpiderStatusMsg.
            strBuilder.Append("<div class=\"config\">");
            strBuilder.Append("   <div class=\"configbut\">");
            strBuilder.Append("       <a name=\"SpiderConfig\">房源采集配置</a>");
            strBuilder.Append("   </div>");
            strBuilder.Append("   <div class=\"configbut\">");
            strBuilder.Append("       <a name=\"BlackListConfig\">电话黑名单配置</a>");
            strBuilder.Append("   </div>");
            strBuilder.Append("   <div class=\"configbut\">");
            strBuilder.Append("       <a name=\"ExportData\">导出房源</a>");
            strBuilder.Append("   </div>");
            strBuilder.Append("   <div id=\"div_SpiderStatusMsg\"  class=\"configmsg\">");
            strBuilder.Append("   </div>");
            strBuilder.Append("</div>");

            // This link is drawn in white on the white body background, so it cannot be seen, yet
            // clicking it opens MonitorForm through Monitor_Click.
            strBuilder.Append("<a name=\"Monitor\" style=\"float: left;color:White\">m</a>");

            #endregion



            // Replacing the body drops the previous page's elements and their attached handlers,
            // so BindEvent must run again after each build.
            this._wb_HouseList.Document.Body.InnerHtml = strBuilder.ToString();

            // The cached elements must be re-read after every rebuild; references from the
            // previous body would point to detached elements.
            _aRefreshNewHouseHE = this._wb_HouseList.Document.GetElementById("a_RefreshNewHouse");
            _divShortcutOfKeywordsHE = this._wb_HouseList.Document.GetElementById("div_ShortcutOfKeywords");

            SetInputKeyword();
            SetSpiderStatusMsg();
            SetShortcutOfKeywords();
        }

        /// <summary>
        /// 生成简单房源数据
        /// </summary>
        /// <param name="pageData"></param>
        /// <returns></returns>
        private string BuildSimpleDataItem(RemindHouseInfo pageData)
        {
            // Builds the table for a record whose details have not arrived yet. KeywordEx is
            // regenerated from the current search keyword, and TitleHTML is inserted as is, while
            // the URL and website name are HTML-encoded. Every id is suffixed with HouseId, so
            // handlers and the script can find one item's table, checkbox, read-state span and
            // action span.
            pageData.CreateKeywordEx(this._searchArgs.HouseArgs.Keyword);
            StringBuilder strBuilder = new StringBuilder();

            #region Item

            // The Table_DataItem_ id lets GetDetailedHouseInfoHandler, the blacklist handler and
            // the item actions find and replace this item. The mouse handlers pass the numeric id
            // to moveoverItem and moveoutItem.
            strBuilder.Append("   <table id=\"Table_DataItem_" + pageData.HouseId + "\" title=\"点击链接查看房源\" onmouseover=\"moveoverItem(" + pageData.HouseId + ");\" onmouseout=\"moveoutItem(" + pageData.HouseId + ");\" cellspacing=\"0\" cellpadding=\"0\" url=\"" + HtmlEncode(pageData.PageURL) + "\" style=\"width: 950px;font-size: 12px;\">");
            strBuilder.Append("       <tr style=\"height: 10px;\">");
            strBuilder.Append("           <td colspan=\"8\">");
            strBuilder.Append("           </td>");
            strBuilder.Append("       </tr>");
            strBuilder.Append("       <tr valign=\"top\">");
            strBuilder.Append("           <td style=\"width: 25px;\">");
            // The bulk buttons parse this houseId attribute with int.Parse.
            strBuilder.Append("               <input type=\"checkbox\" id=\"cbox_" + pageData.HouseId + "\" houseId=\"" + pageData.HouseId + "\" name=\"cbox_DataItme\" />");
            strBuilder.Append("           </td>");
            strBuilder.Append("           <td style=\"width: 310px;\">");
            // Title_Click later rewrites this span's content by id to show the read state without
            // a reload.
            strBuilder.Append("               [<span id=\"span_IsRead_" + pageData.HouseId + "\">" + (pageData.IsRead ? "<font color=\"red\">已读</font>" : "<font color=\"green\">未读</font>") + "</span>]");
            strBuilder.Append("               &nbsp;");
            // The title span carries href and houseId. Title_Click reads houseId and looks the
            // record up in _currPageHouseDic.
            strBuilder.Append("               <span name=\"Title\" href=\"" + HtmlEncode(pageData.PageURL) + "\" houseId=\"" + pageData.HouseId + "\" class=\"title\">" + pageData.KeywordEx.TitleHTML + "</span>");
            strBuilder.Append("           </td>");
            strBuilder.Append("           <td style=\"width: 10px;\"></td>");
            strBuilder.Append("           <td colspan=\"3\">");
            strBuilder.Append("               <span style=\"font-size: 11px; color:Gray\">正在等待获取详细信息,请您稍等......</span>");
            strBuilder.Append("           </td>");
            strBuilder.Append("           <td style=\"width: 10px;\"></td>");
            strBuilder.Append("           <td align=\"right\">");
            bool isNew;
            // FormatTime sets isNew for houses published on the server's current day, and those
            // times are shown in orange.
            string strPublishTime = FormatTime(pageData.PublishTime, out isNew);
            strBuilder.Append(isNew ? ("<font color=\"#eb6100;\">" + strPublishTime + "</font>") : (strPublishTime));
            strBuilder.Append("           </td>");
            strBuilder.Append("       </tr>");
            strBuilder.Append("       <tr>");
            strBuilder.Append("           <td>");
            strBuilder.Append("           </td>");
            strBuilder.Append("           <td colspan=\"6\">");
            // Records whose NewType is Refresh get a red tag ahead of the action links.
            if (pageData.NewType == NewTypeEnum.Refresh)
            {
                strBuilder.Append("               [<font color=\"red\">刷新房源</font>]");
            }
            // 添加标签
            strBuilder.Append("               <span style=\"margin-left:30px;display:none;\" id=\"span_item_oper_" + pageData.HouseId + "\" >");
            // The read action is offered only for unread houses. The action span stays hidden
            // until moveoverItem shows it.
            if (!pageData.IsRead)
            {
                strBuilder.Append("                   <a name=\"SetHasReadItem\" houseId=" + pageData.HouseId + " style=\"margin-left:10px;white-space:nowrap;color:white;cursor:pointer;display:inline;background-color:green;\" >已读</a>");
            }
            strBuilder.Append("                   <a name=\"DeleteItme\" houseId=" + pageData.HouseId + " style=\"margin-left:10px;white-space:nowrap;color:white;cursor:pointer;display:inline;background-color:green;\" >删除</a>");
            strBuilder.Append("               </span>");

            strBuilder.Append("           </td>");
            strBuilder.Append("           <td align=\"right\">");
            strBuilder.Append("               <span style=\"font-size: 10px; color:Gray\">" + HtmlEncode(pageData.SpiderWebsite.WebsiteName) + "</span>");
            strBuilder.Append("           </td>");
            strBuilder.Append("       </tr>");
            strBuilder.Append("       <tr style=\"height: 10px;\">");
            strBuilder.Append("           <td colspan=\"8\">");
            strBuilder.Append("           </td>");
            strBuilder.Append("       </tr>");
            strBuilder.Append("   </table>");

            #endregion

            return strBuilder.ToString();
        }

        /// <summary>
        /// 生成详细房源数据
        /// </summary>
        /// <param name="pageData"></param>
        /// <returns></returns>
        private string BuildDetailedDataItem(RemindHouseInfo pageData)
        {
            // Uses the same table skeleton and ids as BuildSimpleDataItem, so a detailed table can
            // replace a simple one and still be found by the same id. The middle cells hold
            // KeywordEx.HouseInfoHTML and AddressHTML, and the second row adds the contact block.
            // GetDetailedHouseInfoHandler calls this to swap an item in place.
            pageData.CreateKeywordEx(this._searchArgs.HouseArgs.Keyword);
            StringBuilder strBuilder = new StringBuilder();

            #region Item

            strBuilder.Append("   <table id=\"Table_DataItem_" + pageData.HouseId + "\" title=\"点击链接查看房源\" onmouseover=\"moveoverItem(" + pageData.HouseId + ");\" onmouseout=\"moveoutItem(" + pageData.HouseId + ");\" cellspacing=\"0\" cellpadding=\"0\" url=\"" + HtmlEncode(pageData.PageURL) + "\" style=\"width: 950px;font-size: 12px;\">");
            strBuilder.Append("       <tr style=\"height: 10px;\">");
            strBuilder.Append("           <td colspan=\"8\">");
            strBuilder.Append("           </td>");
            strBuilder.Append("       </tr>");
            strBuilder.Append("       <tr valign=\"top\">");
            strBuilder.Append("           <td style=\"width: 25px;\">");
            strBuilder.Append("               <input type=\"checkbox\" id=\"cbox_" + pageData.HouseId + "\" houseId=\"" + pageData.HouseId + "\" name=\"cbox_DataItme\" />");
            strBuilder.Append("           </td>");
            strBuilder.Append("           <td style=\"width: 310px;\">");
            strBuilder.Append("               [<span id=\"span_IsRead_" + pageData.HouseId + "\">" + (pageData.IsRead ? "<font color=\"red\">已读</font>" : "<font color=\"green\">未读</font>") + "</span>]");
            strBuilder.Append("               &nbsp;");
            strBuilder.Append("               <span name=\"Title\" href=\"" + HtmlEncode(pageData.PageURL) + "\" houseId=\"" + pageData.HouseId + "\" class=\"title\">" + pageData.KeywordEx.TitleHTML + "</span>");
            strBuilder.Append("           </td>");
            strBuilder.Append("           <td style=\"width: 10px;\"></td>");
            strBuilder.Append("           <td style=\"width: 195px;\">");
            strBuilder.Append("               " + pageData.KeywordEx.HouseInfoHTML);
            strBuilder.Append("           </td>");
            strBuilder.Append("           <td style=\"width: 5px;\"></td>");
            strBuilder.Append("           <td style=\"width: 290px;\">");
            strBuilder.Append("               " + pageData.KeywordEx.AddressHTML);
            strBuilder.Append("           </td>");
            strBuilder.Append("           <td style=\"width: 10px;\"></td>");
            strBuilder.Append("           <td align=\"right\">");
            bool isNew;
            string strPublishTime = FormatTime(pageData.PublishTime, out isNew);
            strBuilder.Append(isNew ? ("<font color=\"#eb6100;\">" + strPublishTime + "</font>") : (strPublishTime));
            strBuilder.Append("           </td>");
            strBuilder.Append("       </tr>");
            strBuilder.Append("       <tr>");
            strBuilder.Append("           <td>");
            strBuilder.Append("           </td>");
            strBuilder.Append("           <td colspan=\"6\">");

            if (pageData.NewType == NewTypeEnum.Refresh)
            {
                strBuilder.Append("               [<font color=\"red\">刷新房源</font>]");
            }
            strBuilder.Append("               &nbsp;&nbsp;");
            // All spans in the contact block are named CheckAgent. BindDataItemEvent binds them to
            // CheckAgent_Click, which dispatches by id prefix.
            strBuilder.Append(BuildIsAgentHtml(pageData));
            // 添加标签
            strBuilder.Append("               <span style=\"margin-left:30px;display:none;\" id=\"span_item_oper_" + pageData.HouseId + "\" >");
            if (!pageData.IsRead)
            {
                strBuilder.Append("                   <a name=\"SetHasReadItem\" houseId=" + pageData.HouseId + " style=\"margin-left:10px;white-space:nowrap;color:white;cursor:pointer;display:inline;background-color:green;\" >已读</a>");
            }
            strBuilder.Append("                   <a name=\"DeleteItme\" houseId=" + pageData.HouseId + " style=\"margin-left:10px;white-space:nowrap;color:white;cursor:pointer;display:inline;background-color:green;\" >删除</a>");
            strBuilder.Append("               </span>");

            strBuilder.Append("           </td>");
            strBuilder.Append("           <td align=\"right\">");
            strBuilder.Append("               <span style=\"font-size: 10px; color:Gray\">" + HtmlEncode(pageData.SpiderWebsite.WebsiteName) + "</span>");
            strBuilder.Append("           </td>");
            strBuilder.Append("       </tr>");
            strBuilder.Append("       <tr style=\"height: 10px;\">");
            strBuilder.Append("           <td colspan=\"8\">");
            strBuilder.Append("           </td>");
            strBuilder.Append("       </tr>");
            strBuilder.Append("   </table>");

            #endregion

            return strBuilder.ToString();
        }

        /// <summary>
        /// 检查房源是否中介
        /// </summary>
        /// <param name="pageData"></param>
        /// <returns></returns>
        private string BuildIsAgentHtml(RemindHouseInfo pageData)
        {
            // Chooses one of four layouts depending on whether a text number and a number image
            // are present. The contact name, number and image URL are HTML-encoded once here and
            // reused. Every action span gets an id of the form prefix_HouseId and a houseId
            // attribute; paserresult holds the known number or stays empty.
            StringBuilder strBuilder = new StringBuilder();
            string contacter = HtmlEncode(pageData.Contacter);
            string telNO = HtmlEncode(pageData.ContacterTelNO);
            string telNOImgUrl = HtmlEncode(pageData.ContacterTelNOImgUrl);

            // No text number. With no image either, only the contact name is shown. With an image,
            // the result, verify and blacklist spans start empty, and only the PaserImage_ span is
            // clickable, which starts image recognition.
            if (string.IsNullOrEmpty(pageData.ContacterTelNO))
            {
                if (string.IsNullOrEmpty(pageData.ContacterTelNOImgUrl))
                {
                    strBuilder.AppendFormat("&nbsp;&nbsp;&nbsp;联系人: {0}", contacter);
                    strBuilder.AppendFormat("&nbsp;&nbsp;");
                }
                else
                {
                    strBuilder.AppendFormat("电话:<img src=\"{0}\" width=\"145\" height=\"18\" style=\"margin-top: 5px;\"/>", telNOImgUrl);
                    strBuilder.AppendFormat("&nbsp;&nbsp;&nbsp;联系人: {0}", contacter);
                    strBuilder.AppendFormat("&nbsp;&nbsp;");
                    strBuilder.AppendFormat("(");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"PaserResult_{0}\"></span>", pageData.HouseId);
                    strBuilder.AppendFormat("&nbsp;");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"Isagent_{0}\" class=\"isagent\" houseId=\"{1}\" paserresult=\"{2}\"></span>", pageData.HouseId, pageData.HouseId, string.Empty);
                    strBuilder.AppendFormat("&nbsp;");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"AddBlackList_{0}\" class=\"isagent\" houseId=\"{1}\" paserresult=\"{2}\"></span>", pageData.HouseId, pageData.HouseId, string.Empty);
                    strBuilder.AppendFormat("&nbsp;");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"PaserImage_{0}\" class=\"isagent\" houseId=\"{1}\" paserresult=\"{2}\">查看是否中介</span>", pageData.HouseId, pageData.HouseId, string.Empty);
                    strBuilder.AppendFormat("&nbsp;");
                    strBuilder.AppendFormat(")");
                }
            }
            else
            {
                // Known text number and no image. The number is shown large in red, followed by
                // the verify and blacklist actions. There is no PaserImage_ span, because there is
                // no image to recognize.
                if (string.IsNullOrEmpty(pageData.ContacterTelNOImgUrl))
                {
                    strBuilder.AppendFormat("电话:<font style=\"font-size: 20px;color:red;\">{0}</font>", telNO);
                    strBuilder.AppendFormat("&nbsp;&nbsp;&nbsp;联系人: {0}", contacter);
                    strBuilder.AppendFormat("&nbsp;&nbsp;");
                    strBuilder.AppendFormat("(");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"PaserResult_{0}\">{1}</span>", pageData.HouseId, telNO);
                    strBuilder.AppendFormat("&nbsp;");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"Isagent_{0}\" class=\"isagent\" houseId=\"{1}\" paserresult=\"{2}\">去百度验证</span>", pageData.HouseId, pageData.HouseId, telNO);
                    strBuilder.AppendFormat("&nbsp;");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"AddBlackList_{0}\" class=\"isagent\" houseId=\"{1}\" paserresult=\"{2}\">加入黑名单</span>", pageData.HouseId, pageData.HouseId, telNO);
                    strBuilder.AppendFormat(")");
                }
                else
                {
                    // Both number and image are present. The image is shown, the recognized number
                    // appears in the result span, and the PaserImage_ span lets the user run
                    // recognition again.
                    strBuilder.AppendFormat("电话:<img src=\"{0}\" width=\"145\" height=\"18\" style=\"margin-top: 5px;\"/>", telNOImgUrl);
                    strBuilder.AppendFormat("&nbsp;&nbsp;&nbsp;联系人: {0}", contacter);
                    strBuilder.AppendFormat("&nbsp;&nbsp;");
                    strBuilder.AppendFormat("(");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"PaserResult_{0}\">{1}</span>", pageData.HouseId, telNO);
                    strBuilder.AppendFormat("&nbsp;");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"Isagent_{0}\" class=\"isagent\" houseid=\"{1}\" paserresult=\"{2}\">去百度验证</span>", pageData.HouseId, pageData.HouseId, telNO);
                    strBuilder.AppendFormat("&nbsp;");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"AddBlackList_{0}\" class=\"isagent\" houseid=\"{1}\" paserresult=\"{2}\">加入黑名单</span>", pageData.HouseId, pageData.HouseId, telNO);
                    strBuilder.AppendFormat("&nbsp;");
                    strBuilder.AppendFormat("<span name=\"CheckAgent\" id=\"PaserImage_{0}\" class=\"isagent\" houseId=\"{1}\" paserresult=\"{2}\">重新识别</span>", pageData.HouseId, pageData.HouseId, telNO);
                    strBuilder.AppendFormat(")");
                }
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// 绑定HTML相关的事件
        /// </summary>
        private void BindEvent()
        {
            #region A

            // Runs after every BuildHtml, because the InnerHtml replacement drops all previous
            // handlers. Anchors are routed by their name attribute, and unlisted names stay
            // unbound. All filter names share HouseArgs_Click, which uses the name to decide which
            // argument changes.
            foreach (var item in this._wb_HouseList.Document.GetElementsByTagName("a"))
            {
                HtmlElement a = (HtmlElement)item;
                string aname = a.GetAttribute("name");

                switch (aname)
                {
                    case "HouseOfSpiderTypeArgs":
                        {
                            a.Click += new HtmlElementEventHandler(HouseOfSpiderTypeArgs_Click);
                            break;
                        }
                    case "HouseOfSellPriceArgs":
                    case "HouseOfRentPriceArgs":
                    case "HouseOfAreaArgs":
                    case "HouseOfTypeArgs":
                    case "HouseOfStatusArgs":
                    case "HouseOfSubTypeArgs":
                    case "HouseOfWymcArgs":
                    case "HouseOfCommonArgs":
                    case "HouseOfFloorArgs":
                    case "HouseOfWebsiteArgs":
                        {
                            a.Click += new HtmlElementEventHandler(HouseArgs_Click);
                            break;
                        }
                    case "Pager":
                        {
                            a.Click += new HtmlElementEventHandler(Pager_Click);
                            break;
                        }
                    case "SpiderConfig":
                        {
                            a.Click += new HtmlElementEventHandler(SpiderConfig_Click);
                            break;
                        }
                    case "BlackListConfig":
                        {
                            a.Click += new HtmlElementEventHandler(BlackListConfig_Click);
                            break;
                        }
                    case "ExportData":
                        {
                            a.Click += new HtmlElementEventHandler(ExportData_Click);
                            break;
                        }
                    case "Monitor":
                        {
                            a.Click += new HtmlElementEventHandler(Monitor_Click);
                            break;
                        }
                }
            }

            #endregion

            #region input

            // Only button inputs are bound. For the price, area and floor names, the button
            // applies a custom range.
            foreach (var item in this._wb_HouseList.Document.GetElementsByTagName("input"))
            {
                HtmlElement input = (HtmlElement)item;
                if (!FFHelper.EqualsString(input.GetAttribute("type"), "button"))
                {
                    continue;
                }

                string name = input.GetAttribute("name");

                switch (name)
                {
                    case "HouseOfSellPriceArgs":
                    case "HouseOfRentPriceArgs":
                    case "HouseOfAreaArgs":
                    case "HouseOfFloorArgs":
                        {
                            input.Click += new HtmlElementEventHandler(HouseArgsOfCustom_Click);
                            break;
                        }
                }
            }

            #endregion



            // Fixed controls are looked up by id in the markup BuildHtml just wrote. A missing one
            // throws into LoadDataToBrowser's catch, which logs and rethrows.
            this._wb_HouseList.Document.GetElementById("but_Search").Click += new HtmlElementEventHandler(ButSearch_Click);
            this._aRefreshNewHouseHE.Click += new HtmlElementEventHandler(RefreshNewHouse_Click);
            this._wb_HouseList.Document.GetElementById("radio_RefreshNewHouseType_0").Click += new HtmlElementEventHandler(RefreshNewHouseType_Click);
            this._wb_HouseList.Document.GetElementById("radio_RefreshNewHouseType_1").Click += new HtmlElementEventHandler(RefreshNewHouseType_Click);
            this._wb_HouseList.Document.GetElementById("cbox_SelectAll").Click += new HtmlElementEventHandler(CheckboxSelectAll_Click);
            this._wb_HouseList.Document.GetElementById("but_Delete").Click += new HtmlElementEventHandler(ButDelete_Click);
            this._wb_HouseList.Document.GetElementById("but_SetHasRead").Click += new HtmlElementEventHandler(ButSetHasRead_Click);

            // Item tables are recognized by a substring of their id. The ids are written as
            // Table_DataItem_, so this relies on FFHelper.ContainsString matching regardless of
            // case.
            var tableList = this._wb_HouseList.Document.GetElementsByTagName("table");
            foreach (HtmlElement tableEle in tableList)
            {
                if (FFHelper.ContainsString(tableEle.Id, "table_dataitem"))
                {
                    BindDataItemEvent(tableEle);
                }
            }
        }

        /// <summary>
        /// 绑定单个房源数据的HTML相关的事件
        /// </summary>
        /// <param name="htmlElement"></param>
        private void BindDataItemEvent(HtmlElement htmlElement)
        {
            // Binds the per-item actions inside one table. BindEvent calls it for every item, and
            // GetDetailedHouseInfoHandler calls it again after replacing a table, since the
            // replacement elements have no handlers.
            foreach (var item in htmlElement.GetElementsByTagName("a"))
            {
                HtmlElement ele = (HtmlElement)item;
                string eleName = ele.GetAttribute("name");
                switch (eleName)
                {
                    case "DeleteItme":
                        {
                            ele.Click += new HtmlElementEventHandler(DeleteItme_Click);
                            break;
                        }
                    case "SetHasReadItem":
                        {
                            ele.Click += new HtmlElementEventHandler(SetHasReadItem_Click);
                            break;
                        }
                }
            }

            // Spans named CheckAgent all go through one dispatcher; Title spans open the listing.
            foreach (var item in htmlElement.GetElementsByTagName("span"))
            {
                HtmlElement ele = (HtmlElement)item;
                string eleName = ele.GetAttribute("name");
                switch (eleName)
                {
                    case "CheckAgent":
                        {
                            ele.Click += new HtmlElementEventHandler(CheckAgent_Click);
                            break;
                        }
                    case "Title":
                        {
                            ele.Click += new HtmlElementEventHandler(Title_Click);
                            break;
                        }
                }
            }
        }
        #endregion 加载数据



        #region 事件

        /// <summary>
        /// 切换采集网站时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HouseOfSpiderTypeArgs_Click(object sender, HtmlElementEventArgs e)
        {
            // Switches the site type. SpiderTypeArgs.GetSpiderType maps the anchor's index
            // attribute, ReSetSpiderType receives the result, and the page reloads. A missing or
            // non-numeric index throws in int.Parse and is only logged.
            try
            {
                HtmlElement houseOfSpiderTypeArgsHE = sender as HtmlElement;
                int index = int.Parse(houseOfSpiderTypeArgsHE.GetAttribute("index"));
                this._searchArgs.ReSetSpiderType(SpiderTypeArgs.GetSpiderType(index));
                this.LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " HouseOfSpiderTypeArgs_Click error ", ex);
            }
        }


        /// <summary>
        /// 添加筛选条件时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HouseArgs_Click(object sender, HtmlElementEventArgs e)
        {
            // Selects a filter option. The anchor's name picks which HouseArgs argument changes
            // and index picks the option, then the page is rebuilt with the new query.
            try
            {
                HtmlElement houseArgsHE = sender as HtmlElement;
                int index = int.Parse(houseArgsHE.GetAttribute("index"));
                string name = houseArgsHE.GetAttribute("name");
                this._searchArgs.HouseArgs.SetIndex(name, index);

                this.LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " HouseArgs_Click error ", ex);
            }
        }

        private void HouseArgsOfCustom_Click(object sender, HtmlElementEventArgs e)
        {
            // Reads start and end values from the two inputs whose ids HouseArgs derives from the
            // button's name. TryParse leaves 0 for blank or non-numeric text, so entering only an
            // end of 300 passes start 0 and end 300 to SetCustomValue.
            try
            {
                HtmlElement houseArgsHE = sender as HtmlElement;
                string name = houseArgsHE.GetAttribute("name");
                string sValue = this._wb_HouseList.Document.GetElementById(HouseArgs.GetCustomSInputId(name)).GetAttribute("value");
                string eValue = this._wb_HouseList.Document.GetElementById(HouseArgs.GetCustomEInputId(name)).GetAttribute("value");

                int s = 0;
                int end = 0;
                int.TryParse(sValue, out s);
                int.TryParse(eValue, out end);

                this._searchArgs.HouseArgs.SetCustomValue(name, s, end);

                this.LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " HouseArgs_Click error ", ex);
            }
        }

        /// <summary>
        /// 点击分页上的序号时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pager_Click(object sender, HtmlElementEventArgs e)
        {
            // Sets the requested page from the pageindex attribute and reloads, so LoadHouseData
            // fetches that page.
            try
            {
                HtmlElement pagerHE = sender as HtmlElement;
                int pageIndex = int.Parse(pagerHE.GetAttribute("pageindex"));
                this._searchArgs.PagerArgs.PageIndex = pageIndex;

                this.LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " Pager_Click error ", ex);
            }
        }

        /// <summary>
        /// 页面标题可以被点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Title_Click(object sender, HtmlElementEventArgs e)
        {
            // Marks the house read on the page, in the data layer and in the counters, then opens
            // it in HouseViewForm. Houses missing from _currPageHouseDic are ignored.
            try
            {
                HtmlElement titleHE = sender as HtmlElement;
                string href = titleHE.GetAttribute("href");
                int houseId = int.Parse(titleHE.GetAttribute("houseId"));
                RemindHouseInfo pageData = null;
                if (_currPageHouseDic.TryGetValue(houseId, out pageData))
                {
                    var spanIsReadHE = _wb_HouseList.Document.GetElementById(string.Format("span_IsRead_{0}", houseId));
                    spanIsReadHE.InnerHtml = "<font color=\"red\">已读</font>";
                    SetHasRead(pageData.HouseId);

					// The website type passed depends on the spider type: Sell listings open as
					// NaturalDisplay, every other type as ManualExtraction.
					HouseViewForm.Show(pageData.ListpagerKey.WebsiteKey, pageData.ListpagerKey.SpiderType == SpiderType.Sell ? WebSiteType.NaturalDisplay : WebSiteType.ManualExtraction, pageData.PageURL, string.Empty, pageData.Title, 0);
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " Title_Click error ", ex);
            }
        }

        /// <summary>
        /// 检查中介
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckAgent_Click(object sender, HtmlElementEventArgs e)
        {
            // All spans in the contact block share the name CheckAgent, and the id prefix picks
            // the action. Spans whose id matches none of the prefixes, such as PaserResult_, do
            // nothing when clicked.
            try
            {
                HtmlElement ele = sender as HtmlElement;
                if (!string.IsNullOrEmpty(ele.Id) && ele.Id.IndexOf("PaserImage_") == 0)
                {
                    PaserImage_Click(sender, e);
                }
                else if (!string.IsNullOrEmpty(ele.Id) && ele.Id.IndexOf("Isagent_") == 0)
                {
                    IsAgent_Click(sender, e);
                }
                else if (!string.IsNullOrEmpty(ele.Id) && ele.Id.IndexOf("AddBlackList_") == 0)
                {
                    AddBlackList_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " CheckAgent_Click error ", ex);
            }
        }

        /// <summary>
        /// 识别图片为电话
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PaserImage_Click(object sender, HtmlElementEventArgs e)
        {
            // Starts phone recognition for the number image. The result, verify, blacklist and
            // recognize spans are cleared first, so the item shows progress and offers no actions
            // until the callback runs. The ParseImageToPhone job is then queued with
            // ParseImageToPhoneManager.
            try
            {
                HtmlElement he = sender as HtmlElement;
                int houseId = int.Parse(he.GetAttribute("houseId"));
                RemindHouseInfo pageData = null;
                if (this._currPageHouseDic.TryGetValue(houseId, out pageData))
                {
                    HtmlElement paserResultHE = he.Document.GetElementById("PaserResult_" + pageData.HouseId);
                    paserResultHE.InnerText = "正在识别电话,请稍等......";

                    HtmlElement paserImageHE = he.Document.GetElementById("PaserImage_" + pageData.HouseId);
                    paserImageHE.InnerText = "";

                    HtmlElement isagentHE = he.Document.GetElementById("Isagent_" + pageData.HouseId);
                    isagentHE.InnerText = "";

                    HtmlElement addBlackListHE = he.Document.GetElementById("AddBlackList_" + pageData.HouseId);
                    addBlackListHE.InnerText = "";

                    // The callback receives the record after recognition and returns at once if
                    // its table is gone, for example after a reload or delete. An empty number
                    // leaves a failure message. A number found in the blacklist deletes the house
                    // and replaces its table. Otherwise the spans show the number and actions
                    // again, and DataAccess.UpdateContacterTelNOByHouseId stores the number.
                    ParseImageToPhone paserImagePhone = new ParseImageToPhone(ParseImageToPhone.GetCds(pageData.ListpagerKey.WebsiteKey), pageData, (outPageData) =>
                    {
                        HtmlElement tableHE = he.Document.GetElementById("Table_DataItem_" + outPageData.HouseId);
                        if (tableHE == null)
                        {
                            return;
                        }

                        if (string.IsNullOrEmpty(outPageData.ContacterTelNO))
                        {
                            var ele = he.Document.GetElementById("PaserResult_" + outPageData.HouseId);
                            ele.InnerText = "误别失败 ";

                            ele = he.Document.GetElementById("PaserImage_" + outPageData.HouseId);
                            paserImageHE.InnerText = " 重新识别";

                            ele = he.Document.GetElementById("Isagent_" + outPageData.HouseId);
                            ele.InnerText = "";

                            ele = he.Document.GetElementById("AddBlackList_" + outPageData.HouseId);
                            ele.InnerText = "";
                        }
                        else
                        {
                            // A blacklisted number removes the house here rather than displaying
                            // it, matching the notice GetDetailedInBlackListHandler shows for
                            // houses the spider rejects.
                            if (BlackList.Exists(outPageData))
                            {
                                SpiderManager.DeleteHouseInfo(pageData);
                                tableHE.OuterHtml = "<table><tr><td><br /><span style=\"font-size: 12px;\"><b>该房源联系电话在黑名单列表中，已删除</b></span><br /><br /></td></tr></table>";
                            }
                            else
                            {
                                var ele = he.Document.GetElementById("PaserResult_" + outPageData.HouseId);
                                ele.InnerText = outPageData.ContacterTelNO + " ";

                                ele = he.Document.GetElementById("PaserImage_" + outPageData.HouseId);
                                paserImageHE.InnerText = "重新识别";

                                ele = he.Document.GetElementById("Isagent_" + outPageData.HouseId);
                                ele.InnerText = "去百度验证";

                                ele = he.Document.GetElementById("AddBlackList_" + outPageData.HouseId);
                                ele.InnerText = "加入黑名单";

                                DataAccess.UpdateContacterTelNOByHouseId(outPageData.HouseId, outPageData.ContacterTelNO);
                            }
                        }
                    }
                    );

                    ParseImageToPhoneManager.Add(paserImagePhone);
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " IsAgent_Click error ", ex);
            }
        }

        /// <summary>
        /// 加入黑名单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddBlackList_Click(object sender, HtmlElementEventArgs e)
        {
            // Deletes the house, adds its contact number to the blacklist, and reuses
            // GetDetailedInBlackListHandler to replace its table with the removal notice. Houses
            // not on the current page are ignored.
            try
            {
                HtmlElement addBlackListHE = sender as HtmlElement;
                int houseId = int.Parse(addBlackListHE.GetAttribute("houseId"));
                RemindHouseInfo pageData = null;
                if (_currPageHouseDic.TryGetValue(houseId, out pageData))
                {
                    SpiderManager.DeleteHouseInfo(pageData);

                    // 将电话号码加入到黑名单中
                    BlackList.Add(pageData.ContacterTelNO);

                    GetDetailedInBlackListHandler(pageData);
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " AddBlackList_Click error ", ex);
            }
        }

        /// <summary>
        /// 删除房源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteItme_Click(object sender, HtmlElementEventArgs e)
        {
            // Asks for confirmation showing the house title, deletes through Delete, and replaces
            // only this item's table with a notice instead of reloading the page.
            try
            {
                HtmlElement an = sender as HtmlElement;
                int houseId = int.Parse(an.GetAttribute("houseId"));
                RemindHouseInfo pageData = null;
                if (_currPageHouseDic.TryGetValue(houseId, out pageData))
                {
                    if (MessageBox.Show("您确认要删除房源 [" + pageData.Title + "] ?", "确认删除", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        Delete(houseId);
                        HtmlElement tableHE = an.Document.GetElementById("Table_DataItem_" + pageData.HouseId);
                        if (tableHE != null)
                        {
                            tableHE.OuterHtml = "<table><tr><td><br /><span style=\"font-size: 12px;\"><b>该房源被删除</b></span><br /><br /></td></tr></table>";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " AddBlackList_Click error ", ex);
            }
        }

        /// <summary>
        /// 设置成已读
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetHasReadItem_Click(object sender, HtmlElementEventArgs e)
        {
            // Marks one house read and collapses its table into a notice. SetHasRead acts only on
            // houses in _currPageHouseDic, but the table is replaced regardless.
            try
            {
                HtmlElement an = sender as HtmlElement;
                int houseId = int.Parse(an.GetAttribute("houseId"));
                SetHasRead(houseId);
                HtmlElement tableHE = an.Document.GetElementById("Table_DataItem_" + houseId);
                if (tableHE != null)
                {
                    tableHE.OuterHtml = "<table><tr><td><br /><span style=\"font-size: 12px;\"><b>该房源被设为已读</b></span><br /><br /></td></tr></table>";
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " AddBlackList_Click error ", ex);
            }
        }

        /// <summary>
        /// 显示是否中介
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IsAgent_Click(object sender, HtmlElementEventArgs e)
        {
            // Opens the agent-check window for this house. The previous window is closed and a new
            // one is created each time. Show(pageData) hands over the record, and Show() displays
            // the form.
            try
            {
                HtmlElement ele = sender as HtmlElement;
                int houseId = int.Parse(ele.GetAttribute("houseId"));
                RemindHouseInfo pageData = null;
                if (_currPageHouseDic.TryGetValue(houseId, out pageData))
                {
                    // 显示检查中介详情页
                    _showIsagentFrom.Close();
                    _showIsagentFrom = new ShowIsagentFrom();
                    _showIsagentFrom.Icon = this.Icon;
                    _showIsagentFrom.Show(pageData);
                    _showIsagentFrom.Show();
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " IsAgent_Click error ", ex);
            }
        }

        /// <summary>
        /// 打开监视窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Monitor_Click(object sender, HtmlElementEventArgs e)
        {
            // Same close-and-recreate pattern as IsAgent_Click, so repeated clicks leave only one
            // monitor window from this form.
            try
            {
                _monitorForm.Close();
                _monitorForm = new MonitorForm();
                _monitorForm.Icon = this.Icon;
                _monitorForm.Show();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " Monitor_Click error ", ex);
            }
        }

        /// <summary>
        /// 点击搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButSearch_Click(object sender, HtmlElementEventArgs e)
        {
            // Reads the keyword box, treating the placeholder as no keyword. ReSetSpiderType is
            // called with the current type, the same call the refresh link makes, before the page
            // reloads with the new keyword.
            try
            {
                HtmlElement txtKeywordHE = this._wb_HouseList.Document.GetElementById("txt_Keyword");
                string keyword = txtKeywordHE.GetAttribute("value");
                if (keyword == this._defTxtKeywordValue)
                {
                    keyword = string.Empty;
                }
                this._searchArgs.HouseArgs.Keyword = keyword;

                this._searchArgs.ReSetSpiderType(this._searchArgs.SpiderTypeArgs.SpiderType);

                this.LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " ButSearch_Click error ", ex);
            }
        }

        /// <summary>
        /// 立即刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshNewHouse_Click(object sender, HtmlElementEventArgs e)
        {
            // Manual refresh. It clears the pending counter, re-applies the current spider type
            // and reloads; LoadDataToBrowser clears the counter again after the rebuild.
            try
            {
                _newHouseDataCount = 0;     // 消除总数
                SetNewHouseCount();

                this._searchArgs.ReSetSpiderType(this._searchArgs.SpiderTypeArgs.SpiderType);
                this.LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " RefreshNewHouse_Click error ", ex);
            }
        }

        /// <summary>
        /// 刷新房源类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshNewHouseType_Click(object sender, HtmlElementEventArgs e)
        {
            // Radio value 1 turns automatic refresh on, 0 leaves refreshing to the user. The
            // choice is saved to ExtracterConfig at once, so GetNewHouseDataHandler and later
            // builds use it, and the link's style is updated without a reload.
            try
            {
                HtmlElement radioHE = sender as HtmlElement;
                int val = int.Parse(radioHE.GetAttribute("value"));

                bool isAutRef = val == 1;
                _aRefreshNewHouseHE.Style = RefreshNewHouseStyle(!isAutRef);

                ExtracterConfig.IsAutRefForGetNewHouse = isAutRef;
                ExtracterConfig.Save();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " RefreshNewHouse_Click error ", ex);
            }
        }

        /// <summary>
        /// 查看个人房源配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SpiderConfig_Click(object sender, HtmlElementEventArgs e)
        {
            // Modal configuration dialog. On OK, only the status message and the keyword shortcuts
            // are refreshed; the list itself is not reloaded.
            try
            {
                using (PersonalHouseRemindCfgForm frm = new PersonalHouseRemindCfgForm())
                {
                    frm.Icon = this.Icon;
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        SetSpiderStatusMsg();
                        SetShortcutOfKeywords();
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " SpiderConfig_Click error ", ex);
            }
        }

        /// <summary>
        /// 黑名单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BlackListConfig_Click(object sender, HtmlElementEventArgs e)
        {
            try
            {
                // Opens the blacklist editor modally; its result causes no page update.
                using (BlackListForm frm = new BlackListForm())
                {
                    frm.Icon = this.Icon;
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " BlackListConfig_Click error ", ex);
            }
        }

        /// <summary>
        /// 条件框的全选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckboxSelectAll_Click(object sender, HtmlElementEventArgs e)
        {
            // Copies the select-all state to every item checkbox named cbox_DataItme. The checked
            // attribute is compared with true after lowercasing; when the box is unchecked, each
            // item is set to an empty value.
            try
            {
                HtmlElement cboxSelectAll = sender as HtmlElement;
                HtmlElementCollection inputCollection = this._wb_HouseList.Document.GetElementsByTagName("input");
                foreach (HtmlElement item in inputCollection)
                {
                    if (FFHelper.EqualsString(item.GetAttribute("name"), "cbox_DataItme"))
                    {
                        if (cboxSelectAll.GetAttribute("checked").ToLower() == "true")
                        {
                            item.SetAttribute("checked", "true");
                        }
                        else
                        {
                            item.SetAttribute("checked", string.Empty);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " CheckboxSelectAll_Click error ", ex);
            }
        }

        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButDelete_Click(object sender, HtmlElementEventArgs e)
        {
            // Collects houseId from every checked item checkbox and does nothing when none is
            // checked. After confirmation, each id goes through Delete, which skips ids not on the
            // page, and the page reloads once at the end.
            try
            {
                List<int> houseIdList = new List<int>();
                HtmlElementCollection inputCollection = this._wb_HouseList.Document.GetElementsByTagName("input");
                foreach (HtmlElement item in inputCollection)
                {
                    if (FFHelper.EqualsString(item.GetAttribute("name"), "cbox_DataItme") && item.GetAttribute("checked").ToLower() == "true")
                    {
                        int houseId = int.Parse(item.GetAttribute("houseId"));
                        houseIdList.Add(houseId);
                    }
                }

                if (houseIdList.Count > 0)
                {
                    if (MessageBox.Show("您确认删除选中的 " + houseIdList.Count + " 条房源?", "确认删除", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        foreach (int houseId in houseIdList)
                        {
                            Delete(houseId);
                        }

                        LoadData();
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " ButDelete_Click error ", ex);
            }
        }

        /// <summary>
        /// 设置成已读按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButSetHasRead_Click(object sender, HtmlElementEventArgs e)
        {
            // Same collection as ButDelete_Click. Each confirmed id goes through SetHasRead, so
            // the unread counters drop only for houses that were unread, and the page then reloads
            // once.
            try
            {
                List<int> houseIdList = new List<int>();
                HtmlElementCollection inputCollection = this._wb_HouseList.Document.GetElementsByTagName("input");
                foreach (HtmlElement item in inputCollection)
                {
                    if (FFHelper.EqualsString(item.GetAttribute("name"), "cbox_DataItme") && item.GetAttribute("checked").ToLower() == "true")
                    {
                        int houseId = int.Parse(item.GetAttribute("houseId"));
                        houseIdList.Add(houseId);
                    }
                }

                if (houseIdList.Count > 0)
                {
                    if (MessageBox.Show("您确认将选中的 " + houseIdList.Count + " 条房源设置为已读?", "确认设置为已读房源", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        foreach (int houseId in houseIdList)
                        {
                            SetHasRead(houseId);
                        }

                        LoadData();
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " ButSetHasRead_Click error ", ex);
            }
        }

        /// <summary>
        /// 导出房源按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportData_Click(object sender, HtmlElementEventArgs e)
        {
            // Recreates the export window on each click and calls Init on the new instance before
            // showing it.
            try
            {
                _exportExcelForm.Close();
                _exportExcelForm = new ExportExcelForm();
                _exportExcelForm.Icon = this.Icon;
                _exportExcelForm.Init();
                _exportExcelForm.Show();             
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " ExportData_Click error ", ex);
            }
        }

        /// <summary>
        /// 删除并重建数据库按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteDb_Click(object sender, HtmlElementEventArgs e)
        {
            // Repair action offered by the error message. It recreates the database, reinitializes
            // UnreadHouse and reloads; if the reload fails again, LoadData shows the message and
            // button again.
            try
            {
                DataAccess.ReCreateDB();
                UnreadHouse.ReInit();
                this.LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " ExportData_Click error ", ex);
            }
        }

        #endregion 事件



        /// <summary>
        /// 删除房源
        /// </summary>
        /// <param name="houseId"></param>
        private void Delete(int houseId)
        {
            // Deletes a house on the current page through SpiderManager. The unread counter for
            // its spider type drops only if the house was unread, so deleting a read house leaves
            // the counts unchanged. Ids not on the page do nothing.
            RemindHouseInfo pageData = null;
            if (_currPageHouseDic.TryGetValue(houseId, out pageData))
            {
                SpiderManager.DeleteHouseInfo(pageData);
                if (pageData.IsRead == false)
                {
                    UnreadHouse.Reduction(pageData.ListpagerKey.SpiderType);
                }
            }
        }

        /// <summary>
        /// 设置成已读
        /// </summary>
        /// <param name="houseId"></param>
        private void SetHasRead(int houseId)
        {
            // Marks a house read in WaitCrawlInfopage and in the database. The unread counter is
            // reduced only while the record is still unread, and IsRead is set afterwards, so a
            // second call for the same house does not reduce it again.
            RemindHouseInfo pageData = null;
            if (_currPageHouseDic.TryGetValue(houseId, out pageData))
            {
                WaitCrawlInfopage.HasRead(pageData);
                DataAccess.MarkPageAsReadByHouseId(pageData);
                if (pageData.IsRead == false)
                {
                    UnreadHouse.Reduction(pageData.ListpagerKey.SpiderType);
                }
                // Set last, so the check above sees the state from before this call.
                pageData.IsRead = true;
            }
        }



        #region 更改HTML

        /// <summary>
        /// 设置快捷关键字
        /// </summary>
        private void SetShortcutOfKeywords()
        {
            try
            {
                // Fills the keyword dropdown from ExtracterConfig.Keywords through
                // _wb_HouseList.Invoke, so it may be called off the UI thread. Each keyword is
                // encoded as a JavaScript string for the onclick call, then HTML-encoded because
                // it sits inside an attribute; the visible text is only HTML-encoded. Clicking an
                // entry runs searchForShortcutofkeywords, which ends in ButSearch_Click.
                this._wb_HouseList.Invoke(new MethodInvoker(() =>
                {
                    if (_divShortcutOfKeywordsHE != null)
                    {
                        StringBuilder strBuilder = new StringBuilder();
                        foreach (var item in ExtracterConfig.Keywords)
                        {
                            strBuilder.Append("<div style=\"margin-left: 3px; margin-top: 3px;\" ");
                            strBuilder.Append("   onmouseover=\"this.style.backgroundColor='#d2ffa6'\" ");
                            strBuilder.Append("   onmouseout=\"this.style.backgroundColor=''\" ");
                            strBuilder.Append("   onclick=\"searchForShortcutofkeywords('" + HtmlEncode(System.Web.HttpUtility.JavaScriptStringEncode(item)) + "')\" >");
                            strBuilder.Append(HtmlEncode(item));
                            strBuilder.Append("</div>");
                        }
                        _divShortcutOfKeywordsHE.InnerHtml = strBuilder.ToString();
                    }
                }));
            }

            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " SetSpiderStatusMsg error ", ex);
            }
        }

        /// <summary>
        /// 设置采集区域消息是否开启
        /// </summary>
        private void SetSpiderStatusMsg()
        {
            try
            {
                // Shows a green or red message depending on
                // ExtracterConfig.EnableRemindPersonalHouse. It touches the document directly
                // without Invoke, and its callers, BuildHtml and SpiderConfig_Click, run on the UI
                // thread.
                HtmlElement divSpiderStatusMsgHE = this._wb_HouseList.Document.GetElementById("div_SpiderStatusMsg");
                if (ExtracterConfig.EnableRemindPersonalHouse)
                {
                    divSpiderStatusMsgHE.InnerHtml = "<span style=\"color: green;\">个人新房源提醒功能已经开启，正在抓取房源中...</span>";
                }
                else
                {
                    divSpiderStatusMsgHE.InnerHtml = "<span style=\"color: Red;\">个人房源提醒功能没有开启，请点击左边的配置链接开启提醒。</span>";
                }
            }

            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " SetSpiderStatusMsg error ", ex);
            }
        }

        /// <summary>
        /// 设置搜索中的关键字的值
        /// </summary>
        private void SetInputKeyword()
        {
            try
            {
                // An empty or null keyword shows the placeholder. The script clears it on click,
                // and ButSearch_Click maps it back to empty.
                HtmlElement txtKeywordHE = this._wb_HouseList.Document.GetElementById("txt_Keyword");
                string keyword = this._searchArgs.HouseArgs.Keyword;
                if (string.IsNullOrEmpty(keyword))
                {
                    keyword = _defTxtKeywordValue;
                }
                txtKeywordHE.SetAttribute("value", keyword);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " SetInputKeyword error ", ex);
            }
        }

        /// <summary>
        /// 设置强调消息中的数字
        /// </summary>
        private void SetNewHouseCount()
        {
            try
            {
                // Marshals to the browser's thread and writes the counter into
                // strong_NewHuoseCount. Values above 999 show as 999+, so 999 displays 999 and
                // 1000 displays 999+. A missing element is ignored.
                this._wb_HouseList.Invoke(new MethodInvoker(() =>
                {
                    HtmlElement strongNewHuoseCountHE = _wb_HouseList.Document.GetElementById("strong_NewHuoseCount");
                    if (strongNewHuoseCountHE != null)
                    {
                        strongNewHuoseCountHE.InnerText = _newHouseDataCount > 999 ? "999+" : _newHouseDataCount.ToString();
                    }
                }));
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " SetNewHouseCount error ", ex);
            }
        }

        /// <summary>
        /// Returns the pending counter without locking; each page rebuild resets it.
        /// </summary>
        public int GetNewHouseCount()
        {
            return _newHouseDataCount;
        }

        /// <summary>
        /// 设置未读房源数量
        /// </summary>
        /// <param name="spiderType"></param>
        private void SetUnreadCount(SpiderType spiderType)
        {
            try
            {
                // Runs through UnreadHouse.SetUnreadCountAct and returns while no browser exists.
                // It then updates the element whose id is span_SpiderTypeArgs_ followed by the
                // numeric spider type, if the page has one; type value 1, for example, targets
                // span_SpiderTypeArgs_1. Counts above 9999 show as [9999+].
                if (this._wb_HouseList == null)
                {
                    return;
                }

                this._wb_HouseList.Invoke(new MethodInvoker(() =>
                {
                    string spanId = string.Format("span_SpiderTypeArgs_{0}", (int)spiderType);
                    HtmlElement ele = _wb_HouseList.Document.GetElementById(spanId);
                    if (ele != null)
                    {
                        int count = UnreadHouse.GetCount(spiderType);
                        ele.InnerText = string.Format("[{0}]", (count > 9999 ? "9999+" : count.ToString()));
                    }
                }));
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " SetNewHouseCount error ", ex);
            }
        }

        #endregion 更改HTML



        #region 采集房源事件

        /// <summary>
        /// 遇到新数据时AddNewHouseData
        /// </summary>
        /// <param name="data"></param>
        private void GetNewHouseDataHandler(RemindHouseInfo data)
        {
            // Counts the house before checking for a browser, so the counter and unread total grow
            // even before the first page exists. With auto refresh on and at least 10 pending
            // houses, the page reloads, which resets the counter; otherwise only the shown number
            // is updated. Trace: with auto on, the ninth house shows 9 and the tenth triggers
            // LoadData.
            Interlocked.Increment(ref _newHouseDataCount);
            UnreadHouse.Plus(data.ListpagerKey.SpiderType);

            if (_wb_HouseList == null)
            {
                return;
            }

            if (ExtracterConfig.IsAutRefForGetNewHouse && _newHouseDataCount >= _autRefOfNewCount)
            {
                this.LoadData();
            }
            else
            {
                SetNewHouseCount();
            }
        }

        /// <summary>
        /// 将简单的RemindHouseInfo更新为详细的RemindHouseInfo
        /// </summary>
        /// <param name="data"></param>
        private void GetDetailedHouseInfoHandler(RemindHouseInfo data)
        {
            try
            {
                // Only the displayed page changes. If no table with this house's id exists, the
                // call does nothing.
                if (_wb_HouseList == null)
                {
                    return;
                }

                this._wb_HouseList.Invoke(new MethodInvoker(() =>
                {
                    HtmlElement tableHE = _wb_HouseList.Document.GetElementById("Table_DataItem_" + data.HouseId);
                    if (tableHE != null)
                    {
                        // The detailed table replaces the old one in place, and the dictionary
                        // entry is updated so later clicks see the detailed record.
                        tableHE.OuterHtml = this.BuildDetailedDataItem(data);
                        _currPageHouseDic[data.HouseId] = data;

                        // Setting OuterHtml creates a new element, so the table is looked up again
                        // and its item handlers are rebound; the earlier reference no longer
                        // points at the displayed table.
                        tableHE = _wb_HouseList.Document.GetElementById("Table_DataItem_" + data.HouseId);
                        if (tableHE != null)
                        {
                            BindDataItemEvent(tableHE);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " GetDetailedHouseInfoHandler error ", ex);
            }
        }

        /// <summary>
        /// 将联系电话在黑名单中的房源显示为已删除
        /// </summary>
        /// <param name="data"></param>
        private void GetDetailedInBlackListHandler(RemindHouseInfo data)
        {
            try
            {
                if (_wb_HouseList == null)
                {
                    return;
                }

                // Replaces the item's table with a notice. The notice has no Table_DataItem_ id,
                // so later detail updates or recognition callbacks for that house find nothing and
                // stop.
                this._wb_HouseList.Invoke(new MethodInvoker(() =>
                {
                    HtmlElement tableHE = _wb_HouseList.Document.GetElementById("Table_DataItem_" + data.HouseId);
                    if (tableHE != null)
                    {
                        tableHE.OuterHtml = "<table><tr><td><br /><span style=\"font-size: 12px;\"><b>该房源联系电话在黑名单列表中 已删除</b></span><br /><br /></td></tr></table>";
                    }
                }));
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(this.ToString() + " GetDetailedInBlackListHandler error ", ex);
            }
        }

        #endregion 采集房源事件



        #region 辅助

        /// <summary>
        /// 格式化成友好的时间格式
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private string FormatTime(DateTime time, out bool isNew)
        {
            // Describes a publish time relative to the server clock HouseGlobal.SrvDateTime. A
            // time on the same calendar day is new and falls into buckets: under 1 minute is 刚刚,
            // up to 10 minutes shows whole minutes (7.4 minutes gives 7分钟内), then come 20 and 30
            // minute buckets, hour buckets up to 5 hours, and 今天 beyond that. The previous day
            // gives 昨天; anything older gives the date and time.
            isNew = false;

            string strTime = string.Empty;
            DateTime now = HouseClient.HouseGlobal.SrvDateTime;
            if (now.Year == time.Year && now.Month == time.Month && now.Day == time.Day)
            {
                isNew = true;
                TimeSpan span = HouseClient.HouseGlobal.SrvDateTime - time;

                // A time later than the server clock on the same day gives a negative span and
                // also lands here, showing 刚刚.
                if (span.TotalMinutes < 1)
                {
                    strTime = "刚刚";
                }
                else if (span.TotalMinutes <= 10)
                {
                    strTime = span.Minutes + "分钟内";
                }
                else if (span.TotalMinutes <= 20)
                {
                    strTime = "20分钟内";
                }
                else if (span.TotalMinutes <= 30)
                {
                    strTime = "30分钟内";
                }
                else if (span.TotalHours <= 1)
                {
                    strTime = "1个小时内";
                }
                else if (span.TotalHours <= 2)
                {
                    strTime = "2个小时内";
                }
                else if (span.TotalHours <= 3)
                {
                    strTime = "3个小时内";
                }
                else if (span.TotalHours <= 4)
                {
                    strTime = "4个小时内";
                }
                else if (span.TotalHours <= 5)
                {
                    strTime = "5个小时内";
                }
                else
                {
                    strTime = "今天";
                }
            }
            else if (now.Date == time.Date.AddDays(1))
            {
                strTime = "昨天";
            }
            else
            {
                strTime = time.ToString("yyyy.MM.dd HH:mm");
            }

            return strTime;
        }

        private string RefreshNewHouseStyle(bool show)
        {
            show = true;
            string none = @"margin-top:10px;white-space:nowrap;color:#0041D9;cursor:pointer;display:none";
            string showStr = @"margin-top:10px;white-space:nowrap;color:#0041D9;cursor:pointer;display:inline";
            return show ? showStr : none;
        }

        /// <summary>
        /// HTML-encodes URLs, names and keywords before they are inserted into the generated markup
        /// and attributes.
        /// </summary>
        private static string HtmlEncode(string value)
        {
            return global::System.Net.WebUtility.HtmlEncode(value);
        }

        /// <summary>
        /// 创建WebBrowser，并控制加入的顺序
        /// 因为spider线程会更新WebBrowser上面的HTML，所以需要控制先加入房源信息HTML
        /// </summary>
        /// <returns></returns>
        private WebBrowser CreateWebBrowser()
        {
            // Creates the browser, docks it in mainPanel and navigates to about:blank. Its own
            // DocumentCompleted handler is subscribed here, before LoadData adds the handler that
            // builds the page, so on completion the stylesheet and script are injected first.
            WebBrowser webBrowser = new WebBrowser();
            this.mainPanel.Controls.Add(webBrowser);
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.Location = new System.Drawing.Point(0, 0);
            webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            webBrowser.Name = "wb_HouseList";
            webBrowser.Size = new System.Drawing.Size(1331, 622);
            webBrowser.TabIndex = 0;
            webBrowser.Navigate("about:blank");
            webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(delegate(object sender, WebBrowserDocumentCompletedEventArgs e)
            {
                // The handler reads _wb_HouseList, so it relies on LoadData having assigned this
                // browser to the field before the blank document finishes loading.
                IHTMLDocument2 doc1 = (IHTMLDocument2)_wb_HouseList.Document.DomDocument;
                IHTMLStyleSheet style = doc1.createStyleSheet("", -1);
                style.cssText = this._style;

                HtmlElement headEle = _wb_HouseList.Document.CreateElement("script");
                headEle.SetAttribute("type", "text/javascript");
                // The script goes in as a script element in head with its text set, making its
                // functions callable from inline handlers and from Document.InvokeScript.
                headEle.SetAttribute("text", this._script);
                webBrowser.Document.GetElementsByTagName("head")[0].AppendChild(headEle);

                // The browser's own context menu is turned off once the document is ready.
                webBrowser.IsWebBrowserContextMenuEnabled = false;
            });

            return webBrowser;
        }

        #endregion 辅助

    }
}
