/*
 * A look-back span, such as 3 days, whose DateTime property gives the start of the span measured
 * back from the server's time.
 */
using System;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 时间范围, 如 3 天内
    /// </summary>
    public class WithinTime
    {
        public int Value;
        public WithinTimeUnit Unit;

        /// <summary>
        /// 范围的起点: 当前时间减去范围
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                // Any unit other than Hours counts as days. Value 3 with Days at server time 10:00
                // gives 10:00 three days earlier.
                TimeSpan span = Unit == WithinTimeUnit.Hours ? TimeSpan.FromHours(Value) : TimeSpan.FromDays(Value);
                return HouseGlobal.SrvDateTime - span;
            }
        }
    }
}
