/*
 * Singleton that holds the last chosen sell and rent sites in memory only, so both are null at the
 * start of each run.
 */
namespace HouseCommon
{
    /// <summary>
    /// 本次运行中最后选择的网站
    /// </summary>
    public class PostEnableSiteManage
    {
        public static readonly PostEnableSiteManage Instance = new PostEnableSiteManage();

        public string LastSellSite;
        public string LastRentSite;
    }
}
