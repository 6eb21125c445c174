/*
 * Turns an integer 0xRRGGBB into an opaque Color; for example, 0xEB6100 gives R 235, G 97, B 0.
 */
using System.Drawing;

namespace HouseClient
{
    public static class HouseHelper
    {
        /// <summary>
        /// 由 0xRRGGBB 得到颜色
        /// </summary>
        public static Color GetColor(int rgb)
        {
            return Color.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
        }
    }
}
