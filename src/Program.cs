/*
 * Starts the desktop client: it sets up WinForms rendering, resets unread-house state and starts
 * the spider manager, then runs the personal house list form until that form closes.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using HouseClient.WebInfoExtracter.Extracter_Bll;
using HouseClient.WebInfoExtracter.SpiderControl;
using HouseClient.WebInfoExtracter.UI;

namespace HouseClient.WebInfoExtracter
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // An exception from startup or from the message loop is logged, not shown, and Main
            // then returns.
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                UnreadHouse.ReInit();
                SpiderManager.Start();
                Application.Run(new PersonalHouseListForm());
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 取得程序路径
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentPath()
        {
            // The result ends with a separator, so a file name can be appended directly.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar;
        }

    }
}
