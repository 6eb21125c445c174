/*
 * Appends timestamped ERROR lines to RemindLog.txt in the program directory. A lock stops threads
 * in this process from interleaving their writes. Any failure to write is swallowed, so logging
 * never throws to the caller.
 */
using System;
using System.IO;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 错误日志, 写在程序目录下的 RemindLog.txt
    /// </summary>
    public static class RemindLogManager
    {
        private static readonly object _lock = new object();

        public static string LogPath
        {
            get { return Program.GetCurrentPath() + "RemindLog.txt"; }
        }

        public static void Error(string msg)
        {
            try
            {
                lock (_lock)
                {
                    File.AppendAllText(LogPath, string.Format("{0:yyyy-MM-dd HH:mm:ss} ERROR {1}{2}", DateTime.Now, msg, Environment.NewLine));
                }
            }
            catch
            {
            }
        }

        public static void Error(string msg, Exception ex)
        {
            // The exception's ToString, which includes its type, message and stack trace, is added
            // after a space.
            Error(msg + " " + ex);
        }
    }
}
