/*
 * Units for WithinTime. Any value other than Hours is treated as days.
 */
namespace HouseClient.WebInfoExtracter
{
    public enum WithinTimeUnit
    {
        Days = 0,
        Hours = 1,
    }
}
