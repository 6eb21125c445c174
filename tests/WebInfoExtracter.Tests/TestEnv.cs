using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Extracter_Bll;
using HouseClient.WebInfoExtracter.SpiderControl;

namespace WebInfoExtracter.Tests
{
    /// <summary>
    /// Shared state: an empty store and default settings per test, and the stand-in website.
    /// </summary>
    public static class TestEnv
    {
        public const string Site = "http://127.0.0.1:8365/";
        private static Process _server;
        public static string SiteFolder;

        public static void Reset()
        {
            DataAccess.ReCreateDB();
            File.WriteAllText(RemindLogManager.LogPath, string.Empty);
            // Deleting the file makes Load fall back to default settings.
            if (File.Exists(ExtracterConfig.ConfigPath))
            {
                File.Delete(ExtracterConfig.ConfigPath);
            }
            ExtracterConfig.Load();
            BlackList.Sync();
            // Clears any handler an earlier test set.
            UnreadHouse.SetUnreadCountAct = null;
            UnreadHouse.ReInit();
            SpiderManager.ListPages = new List<ListPage>();
        }

        /// <summary>
        /// Stores a detailed zp365 listing.
        /// </summary>
        public static RemindHouseInfo AddHouse(SpiderType type, string title, DateTime publishTime, bool isRead = false, double price = 0, double area = 0, string address = "")
        {
            // The Guid gives every call a distinct PageURL.
            RemindHouseInfo info = new RemindHouseInfo { PageURL = Site + "x/" + Guid.NewGuid().ToString("N"), Title = title, PublishTime = publishTime, IsRead = isRead, IsSimple = false, Price = price, Area = area, Address = address, ContacterTelNO = "13800000000" };
            info.ListpagerKey.WebsiteKey = "zp365";
            info.ListpagerKey.SpiderType = type;
            DataAccess.AddHouseInfo(info);
            return info;
        }

        /// <summary>
        /// Serves a fresh copy of stubs/zp365, so a test may change its pages.
        /// </summary>
        public static void StartSite()
        {
            // Stops any earlier server first, so port 8365 is free.
            StopSite();
            string source = Path.GetDirectoryName(typeof(TestEnv).Assembly.Location);
            // Walks upward from the test assembly's folder until one holds stubs/zp365.
            while (!Directory.Exists(Path.Combine(source, "stubs", "zp365")))
            {
                source = Path.GetDirectoryName(source);
            }
            // A new temp folder on every start keeps one test's page edits from reaching the next.
            SiteFolder = Path.Combine(Path.GetTempPath(), "zp365_" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(Path.Combine(source, "stubs", "zp365"), "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path relative to the stub folder.
                string target = SiteFolder + file.Substring(Path.Combine(source, "stubs", "zp365").Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            _server = Process.Start(new ProcessStartInfo("python3", "-m http.server 8365 --bind 127.0.0.1 --directory " + SiteFolder) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // Both redirected streams are drained asynchronously, since a child whose full output
            // pipe is never read can block.
            _server.BeginErrorReadLine();
            _server.BeginOutputReadLine();
            // Polls up to 100 times at 100 ms, so about 10 seconds, before giving up.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new WebClient().DownloadString(Site);
                    return;
                }
                catch (WebException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new Exception("stand-in site did not start");
        }

        public static void StopSite()
        {
            if (_server != null && !_server.HasExited)
            {
                _server.Kill();
                // Waits for the exit so the port is released before a restart.
                _server.WaitForExit();
            }
            _server = null;
        }
    }
}
