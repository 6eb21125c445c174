using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 导出一条房源完成
    /// </summary>
    public delegate void ExportItemOver(SpiderType spiderType, int allCount, int overCount);

    /// <summary>
    /// 导出结束
    /// </summary>
    public delegate void ExportOver(bool success);

    /// <summary>
    /// 数据读取完成
    /// </summary>
    public delegate void LoadDataOver(Dictionary<SpiderType, ExportProcess> dic);
}
