/*
 * Property categories, read by name from WebsiteConfig.xml and printed by name in a listing's info
 * line.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 房源分类(与 SelectHouseList 下拉框的顺序相同)
    /// </summary>
    public enum HouseDataSubType
    {
        住宅 = 0,
        别墅 = 1,
        商铺 = 2,
        写字楼 = 3,
        工业楼 = 4,
        仓库 = 5,
        土地 = 6,
        车位 = 7,
    }
}
