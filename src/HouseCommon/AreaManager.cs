/*
 * Singleton that treats a website English name as being in the user's area exactly when
 * WebsiteConfig.GetWebsite returns a non-null result for it.
 */
using HouseClient.WebInfoExtracter;

namespace HouseCommon
{
    /// <summary>
    /// 用户所在地区
    /// </summary>
    public class AreaManager
    {
        public static readonly AreaManager Instance = new AreaManager();

        /// <summary>
        /// 网站是否在用户地区的网站列表中
        /// </summary>
        public bool CheckSite(string enName)
        {
            return WebsiteConfig.GetWebsite(enName) != null;
        }
    }
}
