/*
 * Four listing kinds with values 0 to 3. The other names are aliases with the same values, so
 * comparisons treat them as equal, and ToString may return an alias name instead.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 房源类别; 其他名称是同一类别的别名
    /// </summary>
    public enum SpiderType
    {
        /// <summary>出租</summary>
        Rent = 0,
        /// <summary>出售</summary>
        Sell = 1,
        /// <summary>求租</summary>
        ToHire = 2,
        /// <summary>求购</summary>
        ToBuy = 3,

        RentingHouse = Rent,
        SpiderRent = Rent,
        RentArgs = Rent,
        SaleHouse = Sell,
        SpiderSell = Sell,
        SellArgs = Sell,
        SecondHouse = Sell,
        ToRentHouse = ToHire,
        SpiderToHire = ToHire,
        ToHireArgs = ToHire,
        ToBuyHouse = ToBuy,
        SpiderToBuy = ToBuy,
        ToBuyArgs = ToBuy,
    }
}
