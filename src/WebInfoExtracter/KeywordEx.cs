/*
 * The display HTML for a listing: encoded text with the keyword highlighted, built by
 * RemindHouseInfo.CreateKeywordEx.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 已编码并高亮关键字的房源HTML
    /// </summary>
    public class KeywordEx
    {
        public string TitleHTML;
        public string HouseInfoHTML;
        public string AddressHTML;
    }
}
