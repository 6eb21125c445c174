namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 房源来自的列表页: 网站与类别
    /// </summary>
    public class ListpagerKey
    {
        public string WebsiteKey;
        public SpiderType SpiderType;
    }
}
