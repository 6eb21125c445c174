/*
 * String helpers that compare and search with ordinal rules, ignoring case, plus a helper that
 * joins URL segments.
 */
using System;

namespace HouseClient
{
    /// <summary>
    /// 字符串辅助方法(不区分大小写)
    /// </summary>
    public static class FFHelper
    {
        /// <summary>
        /// 取 start 与 end 之间的字符串; end 为空时取到末尾
        /// </summary>
        public static bool TrySubString(string s, string start, string end, out string sub)
        {
            // sub is empty on every false return.
            sub = string.Empty;
            if (string.IsNullOrEmpty(s) || start == null)
            {
                return false;
            }
            int i = s.IndexOf(start, StringComparison.OrdinalIgnoreCase);
            if (i < 0)
            {
                return false;
            }
            // The search for end starts after start; for example, s "a<b>c</b>" with start "<b>"
            // and end "</b>" gives sub "c".
            i += start.Length;
            if (string.IsNullOrEmpty(end))
            {
                sub = s.Substring(i);
                return true;
            }
            // Only the first match of start is used, so if end does not follow it the method
            // returns false without trying a later start.
            int j = s.IndexOf(end, i, StringComparison.OrdinalIgnoreCase);
            if (j < 0)
            {
                return false;
            }
            sub = s.Substring(i, j - i);
            return true;
        }

        public static bool EqualsString(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsString(string s, string value)
        {
            return s != null && value != null && s.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// 组合网址
        /// </summary>
        public static string CombineUrl(string host, string[] parts)
        {
            string url = (host ?? string.Empty).TrimEnd('/');
            foreach (string part in parts)
            {
                url += "/" + part.TrimStart('/');
            }
            return url;
        }
    }
}
