/*
 * Holds the personal-listing reminder settings as static fields, loaded from ExtracterConfig.xml
 * in the program directory and written back by Save. Load first resets every field to its default
 * (off, empty site and keyword lists, 3 days, auto-refresh on), then overwrites it with whatever
 * the file supplies. A missing file leaves the defaults. An exception while reading is logged, and
 * any values already read before it are kept. Save writes the same element names Load reads, so a
 * saved file loads back to the same values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 个人房源提醒的设置, 保存在程序目录下的 ExtracterConfig.xml
    /// </summary>
    public static class ExtracterConfig
    {
        /// <summary>
        /// 是否开启个人房源提醒
        /// </summary>
        public static bool EnableRemindPersonalHouse;
        /// <summary>
        /// 提醒的列表页, 如 "SubKey-rent"
        /// </summary>
        public static List<string> UserRemindSites;
        /// <summary>
        /// 快捷搜索关键字
        /// </summary>
        public static List<string> Keywords;
        /// <summary>
        /// 采集多长时间内发布的房源
        /// </summary>
        public static WithinTime WithinTime;
        /// <summary>
        /// 有指定条数的新房源时自动刷新
        /// </summary>
        public static bool IsAutRefForGetNewHouse;

        public static string ConfigPath
        {
            // The file name is appended directly to the result of Program.GetCurrentPath(), with
            // no separator added here.
            get { return Program.GetCurrentPath() + "ExtracterConfig.xml"; }
        }

        static ExtracterConfig()
        {
            // Runs once, the first time the class is used, so the fields are filled before any of
            // them is read.
            Load();
        }

        /// <summary>
        /// 读取设置文件, 没有时取默认值
        /// </summary>
        public static void Load()
        {
            // Defaults are set before the file check, so a later call to Load resets every setting
            // the file does not contain.
            EnableRemindPersonalHouse = false;
            UserRemindSites = new List<string>();
            Keywords = new List<string>();
            WithinTime = new WithinTime { Value = 3, Unit = WithinTimeUnit.Days };
            IsAutRefForGetNewHouse = true;
            try
            {
                if (!File.Exists(ConfigPath))
                {
                    return;
                }
                XElement root = XDocument.Load(ConfigPath).Root;
                // The nullable cast gives null for a missing element, so ?? supplies the default.
                // Text that is not a boolean throws FormatException, which is caught below.
                EnableRemindPersonalHouse = (bool?)root.Element("EnableRemindPersonalHouse") ?? false;
                IsAutRefForGetNewHouse = (bool?)root.Element("IsAutRefForGetNewHouse") ?? true;
                // Each repeated UserRemindSite element becomes one entry, in document order. If
                // there are none, the list is empty.
                UserRemindSites = root.Elements("UserRemindSite").Select(e => e.Value).ToList();
                Keywords = root.Elements("Keyword").Select(e => e.Value).ToList();
                XElement within = root.Element("WithinTime");
                if (within != null)
                {
                    // Writes into the WithinTime object created above. A missing Value or Unit
                    // attribute throws and is caught. If Unit is the part that fails, Value may
                    // already have changed.
                    WithinTime.Value = (int)within.Attribute("Value");
                    WithinTime.Unit = (WithinTimeUnit)Enum.Parse(typeof(WithinTimeUnit), (string)within.Attribute("Unit"));
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("ExtracterConfig load error ", ex);
            }
        }

        public static void Save()
        {
            // Unit is written by name, such as "Days", which Enum.Parse in Load reads back. Save
            // does not catch file errors, so they reach the caller.
            XElement root = new XElement("ExtracterConfig",
                new XElement("EnableRemindPersonalHouse", EnableRemindPersonalHouse),
                new XElement("IsAutRefForGetNewHouse", IsAutRefForGetNewHouse),
                new XElement("WithinTime", new XAttribute("Value", WithinTime.Value), new XAttribute("Unit", WithinTime.Unit)),
                UserRemindSites.Select(s => new XElement("UserRemindSite", s)),
                Keywords.Select(s => new XElement("Keyword", s)));
            new XDocument(root).Save(ConfigPath);
        }
    }
}
