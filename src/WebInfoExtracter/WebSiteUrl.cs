namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 网站的一个采集入口
    /// </summary>
    public class WebSiteUrl
    {
        public WebSite WebSite;
        public WebSiteType WebSiteType;
        public string ListName;
        public string Key;
        /// <summary>
        /// 支持的房源分类(HouseDataMainType 的组合)
        /// </summary>
        public int ExpType;
    }
}
