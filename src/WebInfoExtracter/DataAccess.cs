/*
 * Wraps the local SQLite file that holds houses, the phone blacklist and the ids of server houses
 * already read. Every call opens a fresh connection through Open, runs under the single _lock, and
 * binds its values by position as @p0, @p1 and so on through Command. Open creates the tables the
 * first time it runs in the process. GetHouseInfoList turns SearchArgs into a WHERE clause, counts
 * the matches into the pager and then fetches one page. Deleting only sets IsDeleted, so a deleted
 * url stays in the table and GetHouseInfoByUrl can still report it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;
using HouseClient.WebInfoExtracter.UI.HouseList;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 本地数据库(程序目录下的 WebInfoExtracter.db): 房源, 黑名单, 已读的服务器房源
    /// 删除的房源只做标记, 下次采集时不会再加入
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Serialises all database access in this class. C# locks are re-entrant, so AddHouseInfo
        /// can hold this lock while the Execute and Scalar calls inside it take it again on the
        /// same thread.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Set once the schema statements have run in this process. ReCreateDB clears it so the
        /// next Open creates the tables again.
        /// </summary>
        private static bool _created;

        /// <summary>
        /// The column list shared by every house SELECT; QueryHouseInfo reads the values back by
        /// these names. IsDeleted is not among them.
        /// </summary>
        private const string HouseColumns = "HouseId, WebsiteKey, SpiderType, PageURL, Title, PublishTime, IsSimple, IsRead, NewType, Contacter, ContacterTelNO, ContacterTelNOImgUrl, Price, Area, Rooms, Floor, Address, SubType";

        /// <summary>
        /// 筛选组对应的列
        /// </summary>
        private static readonly Dictionary<string, string> _argColumns = new Dictionary<string, string>
        {
            { "HouseOfSellPriceArgs", "Price" }, { "HouseOfRentPriceArgs", "Price" }, { "HouseOfAreaArgs", "Area" }, { "HouseOfTypeArgs", "Rooms" },
            { "HouseOfFloorArgs", "Floor" }, { "HouseOfSubTypeArgs", "SubType" }, { "HouseOfStatusArgs", "IsRead" },
        };

        public static string DBPath
        {
            // The file name is appended directly to GetCurrentPath, so that path must already end
            // with a directory separator.
            get { return Program.GetCurrentPath() + "WebInfoExtracter.db"; }
        }

        private static SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection("Data Source=" + DBPath + ";Version=3;");
            conn.Open();
            // Schema creation runs on the first Open in the process, and again after ReCreateDB.
            // CREATE TABLE IF NOT EXISTS leaves the tables and data of an existing file untouched.
            if (!_created)
            {
                // PageURL is UNIQUE, so each url can appear in HouseInfo only once. AddHouseInfo
                // depends on this to read back the new HouseId by url.
                using (SqliteCommand cmd = new SqliteCommand(@"
                    CREATE TABLE IF NOT EXISTS HouseInfo (HouseId INTEGER PRIMARY KEY AUTOINCREMENT, WebsiteKey TEXT, SpiderType INTEGER, PageURL TEXT UNIQUE, Title TEXT,
                        PublishTime INTEGER, IsSimple INTEGER, IsRead INTEGER, NewType INTEGER, IsDeleted INTEGER NOT NULL DEFAULT 0, Contacter TEXT, ContacterTelNO TEXT,
                        ContacterTelNOImgUrl TEXT, Price REAL, Area REAL, Rooms INTEGER, Floor INTEGER, Address TEXT, SubType INTEGER);
                    CREATE TABLE IF NOT EXISTS BlackList (TelNO TEXT PRIMARY KEY);
                    CREATE TABLE IF NOT EXISTS PSV_HasReadHouseId (HouseId INTEGER PRIMARY KEY);", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                _created = true;
            }
            // The caller receives an open connection and is responsible for disposing it.
            return conn;
        }

        private static SqliteCommand Command(SqliteConnection conn, string sql, object[] args)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
            {
                // Each value is bound by its position as @p{i}, and null becomes DBNull so it is
                // stored as SQL NULL. The args {5, null} bind @p0 = 5 and @p1 = NULL.
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }

        /// <summary>
        /// 执行SQL, 参数依次为 @p0, @p1 ...
        /// </summary>
        private static int Execute(string sql, params object[] args)
        {
            lock (_lock)
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = Command(conn, sql, args))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row. The count and id lookups convert this result
        /// with Convert.ToInt32.
        /// </summary>
        private static object Scalar(string sql, params object[] args)
        {
            lock (_lock)
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = Command(conn, sql, args))
                {
                    return cmd.ExecuteScalar();
                }
            }
        }

        private static List<RemindHouseInfo> QueryHouseInfo(string where, params object[] args)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            lock (_lock)
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = Command(conn, "SELECT " + HouseColumns + " FROM HouseInfo " + where, args))
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        RemindHouseInfo info = new RemindHouseInfo();
                        info.HouseId = Convert.ToInt32(reader["HouseId"]);
                        info.ListpagerKey.WebsiteKey = Convert.ToString(reader["WebsiteKey"]);
                        info.ListpagerKey.SpiderType = (SpiderType)Convert.ToInt32(reader["SpiderType"]);
                        info.SpiderWebsite = WebsiteConfig.GetWebsite(info.ListpagerKey.WebsiteKey);
                        info.PageURL = Convert.ToString(reader["PageURL"]);
                        info.Title = Convert.ToString(reader["Title"]);
                        // PublishTime is stored as DateTime ticks by AddHouseInfo and
                        // RefreshHouseInfo, and rebuilt here from those ticks.
                        info.PublishTime = new DateTime(Convert.ToInt64(reader["PublishTime"]));
                        // Flags are stored as the integers 0 and 1; any value other than 1 reads
                        // back as false.
                        info.IsSimple = Convert.ToInt32(reader["IsSimple"]) == 1;
                        info.IsRead = Convert.ToInt32(reader["IsRead"]) == 1;
                        info.NewType = (NewTypeEnum)Convert.ToInt32(reader["NewType"]);
                        info.Contacter = Convert.ToString(reader["Contacter"]);
                        info.ContacterTelNO = Convert.ToString(reader["ContacterTelNO"]);
                        info.ContacterTelNOImgUrl = Convert.ToString(reader["ContacterTelNOImgUrl"]);
                        // AddHouseInfo leaves the detail columns NULL until UpdateHouseDetail
                        // runs. So NULL numbers read as 0, a NULL SubType reads as 住宅, and NULL
                        // text columns come back as empty strings from Convert.ToString.
                        info.Price = reader["Price"] is DBNull ? 0 : Convert.ToDouble(reader["Price"]);
                        info.Area = reader["Area"] is DBNull ? 0 : Convert.ToDouble(reader["Area"]);
                        info.Rooms = reader["Rooms"] is DBNull ? 0 : Convert.ToInt32(reader["Rooms"]);
                        info.Floor = reader["Floor"] is DBNull ? 0 : Convert.ToInt32(reader["Floor"]);
                        info.Address = Convert.ToString(reader["Address"]);
                        info.SubType = reader["SubType"] is DBNull ? HouseDataSubType.住宅 : (HouseDataSubType)Convert.ToInt32(reader["SubType"]);
                        list.Add(info);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 按查询条件取一页房源(新发布的在前), 并设置记录数
        /// </summary>
        public static List<RemindHouseInfo> GetHouseInfoList(SearchArgs searchArgs)
        {
            // The category is always @p0. Each optional filter appends its value and refers to it
            // by args.Count - 1, which keeps the placeholders in step with the list. A keyword
            // plus an IsSimple filter gives @p1 for the keyword and @p2 for IsSimple.
            List<object> args = new List<object> { (int)searchArgs.SpiderTypeArgs.SpiderType };
            StringBuilder where = new StringBuilder("WHERE IsDeleted = 0 AND SpiderType = @p0");
            HouseArgs houseArgs = searchArgs.HouseArgs;
            if (!string.IsNullOrEmpty(houseArgs.Keyword))
            {
                // The keyword is lowered here and the columns are lowered in SQL, so case is
                // ignored for the characters that SQLite's lower() changes. One parameter serves
                // both the Title and the Address test.
                args.Add(houseArgs.Keyword.ToLower());
                where.AppendFormat(" AND (instr(lower(Title), @p{0}) > 0 OR instr(lower(Address), @p{0}) > 0)", args.Count - 1);
            }
            // A negative IsSimple means no filter; any other value must equal the stored flag.
            if (houseArgs.IsSimple >= 0)
            {
                args.Add(houseArgs.IsSimple);
                where.AppendFormat(" AND IsSimple = @p{0}", args.Count - 1);
            }
            // A null WebsiteKey means all websites.
            if (houseArgs.WebsiteKey != null)
            {
                args.Add(houseArgs.WebsiteKey);
                where.AppendFormat(" AND WebsiteKey = @p{0}", args.Count - 1);
            }
            foreach (string name in houseArgs.Names)
            {
                double min, max;
                bool maxInclusive;
                // Only groups listed in _argColumns are filtered. TryGetRange decides whether a
                // group has a range and whether its upper bound is included. A Price range from
                // 100 to 200 with an exclusive upper bound adds "Price >= @pN AND Price < @pN+1".
                if (_argColumns.ContainsKey(name) && houseArgs.TryGetRange(name, out min, out max, out maxInclusive))
                {
                    args.Add(min);
                    args.Add(max);
                    where.AppendFormat(" AND {0} >= @p{1} AND {0} {2} @p{3}", _argColumns[name], args.Count - 2, maxInclusive ? "<=" : "<", args.Count - 1);
                }
            }

            PagerArgs pager = searchArgs.PagerArgs;
            // The count uses the same WHERE clause and args before the paging parameters are
            // added, so RecordCount covers every match rather than a single page.
            pager.RecordCount = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM HouseInfo " + where, args.ToArray()));
            // Results are ordered newest PublishTime first, with HouseId breaking ties so that
            // rows with equal times keep a fixed order from page to page.
            args.Add(pager.PageSize);
            // A page index below 1 is treated as 1. PageIndex 3 with PageSize 20 gives LIMIT 20
            // OFFSET 40.
            args.Add((Math.Max(pager.PageIndex, 1) - 1) * pager.PageSize);
            where.AppendFormat(" ORDER BY PublishTime DESC, HouseId DESC LIMIT @p{0} OFFSET @p{1}", args.Count - 2, args.Count - 1);
            return QueryHouseInfo(where.ToString(), args.ToArray());
        }

        /// <summary>
        /// 按网址取房源(包括已删除的), 没有时为null
        /// </summary>
        public static RemindHouseInfo GetHouseInfoByUrl(string pageUrl, out bool isDeleted)
        {
            // Two separate queries. The first only reports whether a deleted row exists for the
            // url. The second returns the row whether it is deleted or not, so a caller can
            // recognise a deleted url and avoid adding it again.
            isDeleted = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM HouseInfo WHERE PageURL = @p0 AND IsDeleted = 1", pageUrl)) > 0;
            List<RemindHouseInfo> list = QueryHouseInfo("WHERE PageURL = @p0", pageUrl);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// 加入房源并设置 HouseId
        /// </summary>
        public static void AddHouseInfo(RemindHouseInfo info)
        {
            // Holding _lock across the insert and the id lookup prevents another thread's write
            // from running between the two steps.
            lock (_lock)
            {
                // Only the summary fields are inserted, with PublishTime stored as ticks. Because
                // PageURL is UNIQUE, inserting a url that is already stored raises an exception.
                Execute(@"INSERT INTO HouseInfo (WebsiteKey, SpiderType, PageURL, Title, PublishTime, IsSimple, IsRead, NewType, SubType) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                    info.ListpagerKey.WebsiteKey, (int)info.ListpagerKey.SpiderType, info.PageURL, info.Title, info.PublishTime.Ticks, info.IsSimple ? 1 : 0, info.IsRead ? 1 : 0, (int)info.NewType, (int)info.SubType);
                // The new HouseId is read back by the url, which is unique.
                info.HouseId = Convert.ToInt32(Scalar("SELECT HouseId FROM HouseInfo WHERE PageURL = @p0", info.PageURL));
                // A full record also gets its detail columns written immediately, still under the
                // same lock.
                if (!info.IsSimple)
                {
                    UpdateHouseDetail(info);
                }
            }
        }

        /// <summary>
        /// 房源重新发布: 新的标题和时间, 设为刷新房源和未读
        /// </summary>
        public static void RefreshHouseInfo(RemindHouseInfo info)
        {
            // Always sets NewType to Refresh and IsRead to 0, whatever info holds, so the house
            // shows up again as unread.
            Execute("UPDATE HouseInfo SET Title = @p1, PublishTime = @p2, NewType = @p3, IsRead = 0 WHERE HouseId = @p0", info.HouseId, info.Title, info.PublishTime.Ticks, (int)NewTypeEnum.Refresh);
        }

        /// <summary>
        /// 保存明细页的数据
        /// </summary>
        public static void UpdateHouseDetail(RemindHouseInfo info)
        {
            // Writes every detail column and clears IsSimple. It does not touch WebsiteKey,
            // SpiderType, PageURL or PublishTime.
            Execute(@"UPDATE HouseInfo SET IsSimple = 0, Title = @p1, Contacter = @p2, ContacterTelNO = @p3, ContacterTelNOImgUrl = @p4, Price = @p5, Area = @p6,
                Rooms = @p7, Floor = @p8, Address = @p9, SubType = @p10 WHERE HouseId = @p0",
                info.HouseId, info.Title, info.Contacter, info.ContacterTelNO, info.ContacterTelNOImgUrl, info.Price, info.Area, info.Rooms, info.Floor, info.Address, (int)info.SubType);
        }

        /// <summary>
        /// 删除房源(保留标记, 不会再被采集)
        /// </summary>
        public static void DeleteHouseInfo(int houseId)
        {
            // Soft delete: the row and its PageURL remain. GetHouseInfoByUrl still finds the row,
            // while GetHouseInfoList and GetUnreadCount skip it.
            Execute("UPDATE HouseInfo SET IsDeleted = 1 WHERE HouseId = @p0", houseId);
        }

        public static void MarkPageAsReadByHouseId(RemindHouseInfo info)
        {
            // Only info.HouseId is used; the other fields of info are ignored.
            Execute("UPDATE HouseInfo SET IsRead = 1 WHERE HouseId = @p0", info.HouseId);
        }

        public static void UpdateContacterTelNOByHouseId(int houseId, string telNO)
        {
            Execute("UPDATE HouseInfo SET ContacterTelNO = @p1 WHERE HouseId = @p0", houseId, telNO);
        }

        /// <summary>
        /// 某类别的未读房源数
        /// </summary>
        public static int GetUnreadCount(SpiderType spiderType)
        {
            // Counts only rows of the category that are neither deleted nor read.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM HouseInfo WHERE IsDeleted = 0 AND IsRead = 0 AND SpiderType = @p0", (int)spiderType));
        }

        public static Dictionary<string, BlackInfo> GetAllBlackList()
        {
            Dictionary<string, BlackInfo> dic = new Dictionary<string, BlackInfo>();
            lock (_lock)
            {
                // Rows are read in descending rowid order. Each number becomes both the key and
                // the TelNO of its entry.
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = new SqliteCommand("SELECT TelNO FROM BlackList ORDER BY rowid DESC", conn))
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string telNO = Convert.ToString(reader["TelNO"]);
                        dic[telNO] = new BlackInfo { TelNO = telNO };
                    }
                }
            }
            return dic;
        }

        public static void AddBlackList(IEnumerable<string> telNOs)
        {
            foreach (string telNO in telNOs)
            {
                // INSERT OR IGNORE skips numbers already listed, because TelNO is the primary key.
                // Each number is a separate statement with its own connection and lock.
                Execute("INSERT OR IGNORE INTO BlackList (TelNO) VALUES (@p0)", telNO);
            }
        }

        public static void DeleteBlackList(IEnumerable<string> telNOs)
        {
            foreach (string telNO in telNOs)
            {
                // Numbers that are not in the table are skipped without error.
                Execute("DELETE FROM BlackList WHERE TelNO = @p0", telNO);
            }
        }

        /// <summary>
        /// 服务器房源是否已读
        /// </summary>
        public static bool PSV_HasReadHouseId_Exists(int houseId)
        {
            // Checked against the separate PSV_HasReadHouseId table, not against HouseInfo.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM PSV_HasReadHouseId WHERE HouseId = @p0", houseId)) > 0;
        }

        public static void PSV_HasReadHouseId_UpdateHouseId(int houseId)
        {
            // Recording the same id twice has no effect, because of INSERT OR IGNORE on the
            // primary key.
            Execute("INSERT OR IGNORE INTO PSV_HasReadHouseId (HouseId) VALUES (@p0)", houseId);
        }

        /// <summary>
        /// 删除并重建数据库
        /// </summary>
        public static void ReCreateDB()
        {
            lock (_lock)
            {
                // Pooled connections are cleared before the file is deleted. All of this runs
                // under _lock, so no other query in this class can open the file partway through.
                SqliteConnection.ClearAllPools();
                File.Delete(DBPath);
                _created = false;
                // Opening once while _created is false creates the empty tables right away.
                Open().Dispose();
            }
        }
    }
}
