using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Extracter_Bll;
using HouseClient.WebInfoExtracter.UI;
using HouseClient.WebInfoExtracter.UI.HouseList;
using Xunit;
using static WebInfoExtracter.Tests.UiDriver;

namespace WebInfoExtracter.Tests
{
    public class StoreTests
    {
        public StoreTests()
        {
            TestEnv.Reset();
        }

        private static List<RemindHouseInfo> All(SpiderType type)
        {
            SearchArgs args = new SearchArgs();
            args.ReSetSpiderType(type);
            return DataAccess.GetHouseInfoList(args);
        }

        [Fact]
        public void DataAccess_MarksRead_KeepsDeletedOut_AndKeepsBlacklistAndServerReadIds()
        {
            RemindHouseInfo kept = TestEnv.AddHouse(SpiderType.Rent, "kept", DateTime.Now);
            RemindHouseInfo deleted = TestEnv.AddHouse(SpiderType.Rent, "deleted", DateTime.Now);

            DataAccess.MarkPageAsReadByHouseId(kept);
            DataAccess.DeleteHouseInfo(deleted.HouseId);

            // A deleted listing leaves query results but stays known by URL with isDeleted set.
            // This is why a later crawl does not bring it back.
            Assert.True(All(SpiderType.Rent).Single().IsRead);
            Assert.Equal("kept", All(SpiderType.Rent).Single().Title);
            bool isDeleted;
            DataAccess.GetHouseInfoByUrl(deleted.PageURL, out isDeleted);
            Assert.True(isDeleted);
            Assert.Equal(0, DataAccess.GetUnreadCount(SpiderType.Rent));

            // A number given twice is stored once. Deleting the other number leaves exactly one
            // entry, keyed by the number.
            DataAccess.AddBlackList(new[] { "13800000001", "13800000002", "13800000001" });
            DataAccess.DeleteBlackList(new[] { "13800000002" });
            Assert.Equal("13800000001", DataAccess.GetAllBlackList()["13800000001"].TelNO);
            Assert.Single(DataAccess.GetAllBlackList());

            Assert.False(DataAccess.PSV_HasReadHouseId_Exists(42));
            // Recording the same id twice is allowed.
            DataAccess.PSV_HasReadHouseId_UpdateHouseId(42);
            DataAccess.PSV_HasReadHouseId_UpdateHouseId(42);
            Assert.True(DataAccess.PSV_HasReadHouseId_Exists(42));
        }

        [Fact]
        public void UnreadHouse_CountsPerKindFromTheStore_AndReportsEachChange()
        {
            TestEnv.AddHouse(SpiderType.Rent, "a", DateTime.Now);
            TestEnv.AddHouse(SpiderType.Rent, "b", DateTime.Now);
            TestEnv.AddHouse(SpiderType.Rent, "c", DateTime.Now, isRead: true);
            TestEnv.AddHouse(SpiderType.Sell, "d", DateTime.Now);
            List<SpiderType> changed = new List<SpiderType>();
            // The callback is static. It receives one call for each count that changes.
            UnreadHouse.SetUnreadCountAct = changed.Add;

            UnreadHouse.ReInit();
            Assert.Equal(2, UnreadHouse.GetCount(SpiderType.Rent));
            Assert.Equal(1, UnreadHouse.GetCount(SpiderType.Sell));
            Assert.Equal(0, UnreadHouse.GetCount(SpiderType.ToBuy));
            // ReInit reports all four kinds, including those at zero.
            Assert.Equal(4, changed.Count);

            changed.Clear();
            UnreadHouse.Plus(SpiderType.ToBuy);
            UnreadHouse.Reduction(SpiderType.Rent);
            Assert.Equal(1, UnreadHouse.GetCount(SpiderType.ToBuy));
            Assert.Equal(1, UnreadHouse.GetCount(SpiderType.Rent));
            // Plus and Reduction each report their own kind once, in call order.
            Assert.Equal(new[] { (int)SpiderType.ToBuy, (int)SpiderType.Rent }, changed.Select(t => (int)t));
        }

        [Fact]
        public void ReCreateDB_EmptiesTheStore_AndReInitResetsTheCounts()
        {
            TestEnv.AddHouse(SpiderType.Rent, "a", DateTime.Now);
            DataAccess.AddBlackList(new[] { "13800000001" });
            UnreadHouse.ReInit();
            Assert.Equal(1, UnreadHouse.GetCount(SpiderType.Rent));

            // The counts are read again after ReCreateDB, so they reflect the emptied store.
            DataAccess.ReCreateDB();
            UnreadHouse.ReInit();

            Assert.Empty(All(SpiderType.Rent));
            Assert.Empty(DataAccess.GetAllBlackList());
            Assert.Equal(0, UnreadHouse.GetCount(SpiderType.Rent));
        }

        [Fact]
        public void ListPage_SetHasRead_LowersTheUnreadCountOnceForAnUnreadListing()
        {
            RemindHouseInfo info = TestEnv.AddHouse(SpiderType.Rent, "a", DateTime.Now);
            TestEnv.AddHouse(SpiderType.Rent, "b", DateTime.Now);
            using (PersonalHouseListForm form = new PersonalHouseListForm())
            {
                UnreadHouse.ReInit();
                // Both methods are private and are reached by reflection.
                MethodInfo loadHouseData = typeof(PersonalHouseListForm).GetMethod("LoadHouseData", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo setHasRead = typeof(PersonalHouseListForm).GetMethod("SetHasRead", BindingFlags.NonPublic | BindingFlags.Instance);
                // The listings are loaded before SetHasRead is called on one of them.
                loadHouseData.Invoke(form, null);

                setHasRead.Invoke(form, new object[] { info.HouseId });
                Assert.Equal(1, UnreadHouse.GetCount(SpiderType.Rent));
                // A second call on a listing already read does not lower the count again. The
                // store agrees that one listing is unread.
                setHasRead.Invoke(form, new object[] { info.HouseId });
                Assert.Equal(1, UnreadHouse.GetCount(SpiderType.Rent));
                Assert.Equal(1, DataAccess.GetUnreadCount(SpiderType.Rent));
            }
        }

        [Fact]
        public void ExtracterConfig_SurvivesSaveAndAFreshLoad()
        {
            // Every setting is given a non-default value, so the fresh Load can show that each one
            // was written and read back.
            ExtracterConfig.EnableRemindPersonalHouse = true;
            ExtracterConfig.UserRemindSites = new List<string> { "zp365_zz-rent", "zp365_sp-sell" };
            ExtracterConfig.Keywords = new List<string> { "学区房" };
            ExtracterConfig.WithinTime = new WithinTime { Value = 12, Unit = WithinTimeUnit.Hours };
            ExtracterConfig.IsAutRefForGetNewHouse = false;
            ExtracterConfig.Save();

            ExtracterConfig.Load();

            Assert.True(ExtracterConfig.EnableRemindPersonalHouse);
            Assert.Equal(new[] { "zp365_zz-rent", "zp365_sp-sell" }, ExtracterConfig.UserRemindSites);
            Assert.Equal(new[] { "学区房" }, ExtracterConfig.Keywords);
            Assert.Equal(12, ExtracterConfig.WithinTime.Value);
            Assert.Equal(WithinTimeUnit.Hours, ExtracterConfig.WithinTime.Unit);
            Assert.False(ExtracterConfig.IsAutRefForGetNewHouse);
        }
    }
}
