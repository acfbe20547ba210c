using System;
using System.Text.RegularExpressions;

namespace Altavan.Library.Extensions
{
    public static class StringExtensions
    {
        /// <summary>Equal ignoring case; two nulls are equal.</summary>
        public static bool IsEqualTo(this string s, string other) => string.Equals(s, other, StringComparison.OrdinalIgnoreCase);

        public static bool IsNotEqualTo(this string s, string other) => !s.IsEqualTo(other);

        public static bool IsEmpty(this string s) => string.IsNullOrEmpty(s);

        public static bool IsNotEmpty(this string s) => !string.IsNullOrEmpty(s);

        public static string ConcatWith(this string s, string other) => string.Concat(s, other);

        /// <summary>Replaces every match of the regular expression pattern.</summary>
        public static string ReplaceWith(this string s, string pattern, string replacement) => Regex.Replace(s, pattern, replacement.Replace("$", "$$"));

        /// <summary>Splits on the whole separator string, keeping empty parts.</summary>
        public static string[] Split(this string s, string separator) => s.Split(new[] { separator }, StringSplitOptions.None);

        /// <summary>"true"/"false" in any case; anything else is false.</summary>
        public static bool ToBoolean(this string s)
        {
            bool b;
            return bool.TryParse((s ?? "").Trim(), out b) && b;
        }
    }
}
