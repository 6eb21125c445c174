/*
 * Flags enum of house main types; each value is its own bit, so types combine, for example 住宅 | 商铺
 * is 3.
 */
using System;

namespace HouseCommon
{
    /// <summary>
    /// 房源大类(可组合)
    /// </summary>
    [Flags]
    public enum HouseDataMainType
    {
        住宅 = 1,
        商铺 = 2,
        写字楼 = 4,
        工业楼 = 8,
        仓库 = 16,
        土地 = 32,
        车位 = 64,
    }
}
