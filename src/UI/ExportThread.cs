/*
 * Exports stored house listings to one HTML file on a background thread. Callers set the static
 * fields (save path, time window, spider types and three callbacks) and then call Start, which
 * resets the shared per-type progress dictionary and runs Exec. Exec loads each selected type's
 * houses, keeps those published inside the window and reports the loaded set. It then has
 * ExportHtmlPage build the page while per-type progress is counted, writes the file, and finally
 * reports success or failure. Stop aborts the thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using HouseClient.WebInfoExtracter.UI.HouseList;
using System.Windows.Forms;


namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// Per-type progress: the houses chosen for export and how many of them have been rendered so
    /// far.
    /// </summary>
    public class ExportProcess
    {
        public int OverCount;
        public List<RemindHouseInfo> RemindHouseInfoList;

        public ExportProcess()
        {
            OverCount = 0;
            RemindHouseInfoList = new List<RemindHouseInfo>();
        }
    }

    public class ExportThread
    {
        static Thread _Thread;
        static Dictionary<SpiderType, ExportProcess> _ExportData;

        #region property
        public static string FileSavePath;
        public static WithinTime WithinTime;
        public static List<SpiderType> ExportSpiderTypeList;
        public static LoadDataOver LoadDataOverHandler;
        public static ExportItemOver ExportItemOverHandler;
        public static ExportOver ExportOverHandler;

        #endregion

        public static void Start()
        {
            // A new dictionary each run keeps counts from an earlier export from carrying over.
            _ExportData = new Dictionary<SpiderType, ExportProcess>();
            _Thread = new Thread(Exec);
            _Thread.Priority = ThreadPriority.Normal;
            // As a background thread it does not keep the process alive after the forms close.
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        public static void Stop()
        {
            try
            {
                if (_Thread != null)
                {
                    _Thread.Abort();
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
           
        }

        private static void Exec()
        {
            bool success = true;
            try
            {
                // This early return still passes through the finally block, so ExportOverHandler
                // receives true.
                if (ExportSpiderTypeList == null)
                {
                    return;
                }

                // 读取数据
                foreach (SpiderType spiderType in ExportSpiderTypeList)
                {
                    HouseList.SearchArgs searchArgs = new HouseList.SearchArgs();
                    searchArgs.SpiderTypeArgs.SpiderType = spiderType;
                    searchArgs.HouseArgs.IsSimple = 0;
                    // The large page size is meant to return every matching house in a single
                    // page.
                    searchArgs.PagerArgs.PageSize = 99999;

                    if (!_ExportData.ContainsKey(spiderType))
                    {
                        _ExportData[spiderType] = new ExportProcess();
                    }

                    List<RemindHouseInfo> remindHouseInfoList = new List<RemindHouseInfo>();
                    List<RemindHouseInfo> rhiList = DataAccess.GetHouseInfoList(searchArgs);
                    if (rhiList != null)
                    {
                        foreach (RemindHouseInfo rhi in rhiList)
                        {
                            // Houses published at or after the WithinTime cutoff are kept. A null
                            // list leaves an empty entry for that type.
                            if (rhi.PublishTime >= WithinTime.DateTime)
                            {
                                remindHouseInfoList.Add(rhi);
                            }
                        }
                    }

                    _ExportData[spiderType].RemindHouseInfoList = remindHouseInfoList;

                }

                // The handlers run on this worker thread, not the UI thread. A null handler throws
                // here, and that ends the export with success false.
                LoadDataOverHandler(_ExportData);

                // This callback is installed before ExportHtml runs. Each call adds one to that
                // type's OverCount and reports the total and the count done, so 40 houses report
                // (type, 40, 1) through (type, 40, 40).
                ExportHtmlPage.ExportItemOverHandler = (st) =>
                {
                    _ExportData[st].OverCount = _ExportData[st].OverCount + 1;
                    ExportItemOverHandler(st, _ExportData[st].RemindHouseInfoList.Count, _ExportData[st].OverCount);
                };

                // 拼装文件
                string html = ExportHtmlPage.ExportHtml(_ExportData);

                if (System.IO.File.Exists(FileSavePath))
                {
                    System.IO.File.Delete(FileSavePath);
                }

                System.IO.File.WriteAllText(FileSavePath, html, Encoding.UTF8);

            }
            catch (Exception ex)
            {
                success = false;
                RemindLogManager.Error(ex.ToString());
            }
            finally
            {
                // ExportOverHandler runs on every path, including the early return and failures.
                // Its own exception is logged so it cannot escape the thread.
                try
                {
                    ExportOverHandler(success);
                }
                catch (Exception ex)
                {
                    RemindLogManager.Error(ex.ToString());
                }
            }
           


        }

        /// <summary>
        /// 根据SpiderType得到Sheet的名称
        /// </summary>
        /// <param name="spiderType"></param>
        /// <returns></returns>
        public static string GetSheetNameBySpiderType(SpiderType spiderType)
        {
            // Spider types other than the four listed return an empty string.
            string shetName = string.Empty;
            switch (spiderType)
            {
                case SpiderType.Rent: shetName = "出租房源"; break;
                case SpiderType.Sell: shetName = "出售房源"; break;
                case SpiderType.ToHire: shetName = "求租房源"; break;
                case SpiderType.ToBuy: shetName = "求购房源"; break;
            }
            return shetName;
        }

    }
}
