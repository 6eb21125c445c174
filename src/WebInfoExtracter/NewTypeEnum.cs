/*
 * Marks whether a listing was newly found or refreshed.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 新房源或刷新的房源
    /// </summary>
    public enum NewTypeEnum
    {
        New = 0,
        Refresh = 1,
    }
}
