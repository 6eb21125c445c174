/*
 * Keeps unread house counts per category in memory. ReInit seeds them from the database, and Plus
 * and Reduction adjust them by one. Every change notifies SetUnreadCountAct with the changed
 * category, and the notification runs after the dictionary lock is released.
 */
using System;
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.Extracter_Bll
{
    /// <summary>
    /// 各类别的未读房源数; 每次改变都调用 SetUnreadCountAct
    /// </summary>
    public static class UnreadHouse
    {
        private static readonly Dictionary<SpiderType, int> _counts = new Dictionary<SpiderType, int>();

        /// <summary>
        /// The handler receives only the category and can call GetCount for the number; it runs on
        /// whichever thread made the change.
        /// </summary>
        public static Action<SpiderType> SetUnreadCountAct;

        /// <summary>
        /// 从数据库重新统计
        /// </summary>
        public static void ReInit()
        {
            foreach (SpiderType spiderType in new[] { SpiderType.Rent, SpiderType.Sell, SpiderType.ToHire, SpiderType.ToBuy })
            {
                lock (_counts)
                {
                    _counts[spiderType] = DataAccess.GetUnreadCount(spiderType);
                }
                Changed(spiderType);
            }
        }

        public static void Plus(SpiderType spiderType)
        {
            lock (_counts)
            {
                // GetCount takes the same lock again, which is allowed because Monitor locks are
                // re-entrant, and this keeps the read and the write together.
                _counts[spiderType] = GetCount(spiderType) + 1;
            }
            Changed(spiderType);
        }

        public static void Reduction(SpiderType spiderType)
        {
            lock (_counts)
            {
                // Clamped so that extra Reduction calls never push a count below zero.
                _counts[spiderType] = Math.Max(0, GetCount(spiderType) - 1);
            }
            Changed(spiderType);
        }

        public static int GetCount(SpiderType spiderType)
        {
            lock (_counts)
            {
                int count;
                // A category that was never set reads as 0.
                return _counts.TryGetValue(spiderType, out count) ? count : 0;
            }
        }

        private static void Changed(SpiderType spiderType)
        {
            if (SetUnreadCountAct != null)
            {
                SetUnreadCountAct(spiderType);
            }
        }
    }
}
