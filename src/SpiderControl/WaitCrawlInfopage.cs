/*
 * Queue of houses waiting for their detail pages, shared between the crawl thread and other
 * callers and guarded by locking the list. Entries are unique by HouseId, TryTake takes them in
 * insertion order, and Remove or HasRead removes them by HouseId.
 */
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.SpiderControl
{
    /// <summary>
    /// 等待读取明细页的房源
    /// </summary>
    public static class WaitCrawlInfopage
    {
        private static readonly List<RemindHouseInfo> _list = new List<RemindHouseInfo>();

        public static void Add(RemindHouseInfo info)
        {
            lock (_list)
            {
                // A second Add with the same HouseId is ignored, and the first instance is kept.
                if (!_list.Exists(item => item.HouseId == info.HouseId))
                {
                    _list.Add(info);
                }
            }
        }

        /// <summary>
        /// 取出下一条房源, 没有时返回false
        /// </summary>
        public static bool TryTake(out RemindHouseInfo info)
        {
            lock (_list)
            {
                // Takes the oldest entry.
                info = _list.Count > 0 ? _list[0] : null;
                if (info != null)
                {
                    _list.RemoveAt(0);
                }
                return info != null;
            }
        }

        /// <summary>
        /// 已读的房源不再等待
        /// </summary>
        public static void HasRead(RemindHouseInfo info)
        {
            Remove(info);
        }

        public static void Remove(RemindHouseInfo info)
        {
            lock (_list)
            {
                // Matching is by HouseId, so a different instance of the same house is removed
                // too.
                _list.RemoveAll(item => item.HouseId == info.HouseId);
            }
        }
    }
}
