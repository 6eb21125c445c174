/*
 * Global helpers: the current time, read from the local clock, and opening a web address through
 * the shell.
 */
using System;
using System.Diagnostics;
using HouseClient.WebInfoExtracter;

namespace HouseClient
{
    /// <summary>
    /// 全局数据
    /// </summary>
    public static class HouseGlobal
    {
        /// <summary>
        /// 当前时间(没有时间服务器，取本机时间)
        /// </summary>
        public static DateTime SrvDateTime
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// 用默认浏览器打开网址
        /// </summary>
        public static void OpenUrl(string url)
        {
            try
            {
                // Through the shell, a URL opens in the default browser; failures are only logged,
                // so callers get no sign that it did not open.
                Process.Start(url);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("OpenUrl error " + url, ex);
            }
        }
    }
}
