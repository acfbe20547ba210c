using System;
using System.Text.RegularExpressions;

namespace melrorio
{
    public static class xx_String
    {
        /// <summary>
        /// "prefix" + separator + text; the text alone when there is no prefix.
        /// </summary>
        public static string Prefix(string prefix, string separator, string text)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                return text;
            }
            return prefix + separator + text;
        }

        /// <summary>
        /// True when the whole text matches the pattern, where * stands for any run of characters,
        /// ? for one character and a comma separates alternatives ("Line,Polyline"); case is ignored.
        /// </summary>
        public static bool WildcardMatch(string text, string pattern)
        {
            if (text == null || pattern == null)
            {
                return false;
            }
            string regex = "^(?:" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".").Replace(",", "|") + ")$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
