/*
 * Keeps the phone blacklist in the database and mirrors it in an in-memory set that is loaded on
 * first use. Add, AddList and Delete write to the database first and then update the set while
 * holding a lock on it. Exists checks a house's contact number against the set only.
 */
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 电话黑名单: 数据库中的号码在内存中也有一份
    /// </summary>
    public static class BlackList
    {
        private static HashSet<string> _telNOs;

        /// <summary>
        /// Loads the set from the database the first time it is read, so callers do not need to
        /// call Sync first.
        /// </summary>
        private static HashSet<string> TelNOs
        {
            get
            {
                if (_telNOs == null)
                {
                    Sync();
                }
                return _telNOs;
            }
        }

        /// <summary>
        /// 从数据库重新读取
        /// </summary>
        public static void Sync()
        {
            // Replaces the whole set with the numbers currently stored in the database.
            _telNOs = new HashSet<string>(DataAccess.GetAllBlackList().Keys);
        }

        public static void Add(string telNO)
        {
            AddList(new List<string> { telNO });
        }

        public static void AddList(List<string> telNOs)
        {
            DataAccess.AddBlackList(telNOs);
            lock (TelNOs)
            {
                // Updates the set only after the database write returns; if that write throws, the
                // set is left unchanged.
                TelNOs.UnionWith(telNOs);
            }
        }

        public static void Delete(List<string> telNOs)
        {
            DataAccess.DeleteBlackList(telNOs);
            lock (TelNOs)
            {
                TelNOs.ExceptWith(telNOs);
            }
        }

        /// <summary>
        /// 房源的联系电话是否在黑名单中
        /// </summary>
        public static bool Exists(RemindHouseInfo info)
        {
            // A house with no contact number is never treated as blacklisted.
            if (string.IsNullOrEmpty(info.ContacterTelNO))
            {
                return false;
            }
            lock (TelNOs)
            {
                // The house's number is trimmed before the lookup, so " 123 " matches a stored
                // "123". Numbers added through AddList are stored exactly as given.
                return TelNOs.Contains(info.ContacterTelNO.Trim());
            }
        }
    }
}
