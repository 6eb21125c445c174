/*
 * Bundles the category, the filters and the paging of one house-list query. HouseArgs is built on
 * the same SpiderTypeArgs instance, so both see one category. Switching category also resets
 * paging to page 1, so an old page index is not carried over.
 */
namespace HouseClient.WebInfoExtracter.UI.HouseList
{
    /// <summary>
    /// 房源列表的查询条件: 类别, 筛选, 分页
    /// </summary>
    public class SearchArgs
    {
        public SpiderTypeArgs SpiderTypeArgs = new SpiderTypeArgs();
        public HouseArgs HouseArgs;
        public PagerArgs PagerArgs = new PagerArgs();

        public SearchArgs()
        {
            HouseArgs = new HouseArgs(SpiderTypeArgs);
        }

        /// <summary>
        /// 切换到指定类别的第一页
        /// </summary>
        public void ReSetSpiderType(SpiderType spiderType)
        {
            SpiderTypeArgs.SpiderType = spiderType;
            PagerArgs.PageIndex = 1;
        }
    }
}
