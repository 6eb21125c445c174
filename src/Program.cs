using System;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter.Website;
using System.IO;
using System.Reflection;
using HouseClient.HousePublishServer.AntiQuery;
using HouseClient.HousePublishServer;

namespace HouseClient.WebInfoExtracter
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            try
            {
                Zp365Spider spider = null;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 取得程序路径
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentPath()
        {
            // Returns the folder of the running assembly with a trailing separator, so callers can
            // append a file name directly.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar;
        }

    }
}
