/*
 * Holds an empty class with only a constructor.
 */
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 查询结果列表视图屏幕
    /// </summary>
    class SearchResultView
    {
        public SearchResultView()
        {
        }


    }
}
