// Stand-in for the partner's new-listing notices (Partner.Obletix.Task.Common): no partner server
// exists here, so no kind ever reports new listings and viewing one changes nothing.
using System;

namespace Partner.Obletix.Task.Common
{
    public static class PSVNewHouseData
    {
        public static void Viewed(Enum spiderType)
        {
        }

        public static void GetChange(out bool isRentChange, out bool isSellChange, out bool isToHireChange, out bool isToBuyChange)
        {
            isRentChange = false;
            isSellChange = false;
            isToHireChange = false;
            isToBuyChange = false;
        }
    }
}
