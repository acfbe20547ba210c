using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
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

        public static string ConcatWith(this string s, params string[] others) => s + string.Concat(others);

        /// <summary>The text with a space after it.</summary>
        public static string AddSpace(this string s) => s + " ";

        /// <summary>
        /// The text with the value added after the separator; an empty text becomes the value.
        /// </summary>
        public static string Append(this string s, string value, string separator) => s.IsEmpty() ? value : s + separator + value;

        public static bool ContainsIgnoreCase(this string s, string part) => s != null && part != null && s.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>string.Contains with a comparison, which .NET Framework lacks.</summary>
        public static bool Contains(this string s, string part, StringComparison comparison) => s.IndexOf(part, comparison) >= 0;

        public static string EnsureEndsWith(this string s, string end) => s.EndsWith(end) ? s : s + end;

        public static string EnsureEndsWithBackslash(this string s) => s.EnsureEndsWith(@"\");

        /// <summary>"WallCenterline" becomes "Wall Centerline".</summary>
        public static string CamelCaseToString(this string s) => Regex.Replace(s, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");

        /// <summary>The text before the first marker; all of it when there is none.</summary>
        public static string GetBefore(this string s, string marker)
        {
            var i = s.IndexOf(marker, StringComparison.Ordinal);
            return i < 0 ? s : s.Substring(0, i);
        }

        /// <summary>The text after the first marker; empty when there is none.</summary>
        public static string GetAfter(this string s, string marker)
        {
            var i = s.IndexOf(marker, StringComparison.Ordinal);
            return i < 0 ? string.Empty : s.Substring(i + marker.Length);
        }

        /// <summary>The text between the first start marker and the end marker after it; empty when either is missing.</summary>
        public static string GetBetween(this string s, string start, string end)
        {
            var after = s.GetAfter(start);
            var i = after.IndexOf(end, StringComparison.Ordinal);
            return s.IndexOf(start, StringComparison.Ordinal) < 0 || i < 0 ? string.Empty : after.Substring(0, i);
        }

        /// <summary>The next mark of a sequence: a trailing number counts up keeping its width ("A09" gives "A10"),
        /// else the last letter does, carrying over ("Z" gives "AA", "Az" gives "Ba").</summary>
        public static string Increment(this string s)
        {
            var m = Regex.Match(s ?? "", "^(.*?)([0-9]+)$");
            if (m.Success)
                return m.Groups[1].Value + (long.Parse(m.Groups[2].Value) + 1).ToString().PadLeft(m.Groups[2].Value.Length, '0');
            var chars = (s ?? "").ToCharArray();
            for (int i = chars.Length - 1; i >= 0; i--)
            {
                if (chars[i] == 'Z') chars[i] = 'A';
                else if (chars[i] == 'z') chars[i] = 'a';
                else if (char.IsLetter(chars[i])) { chars[i]++; return new string(chars); }
                else return new string(chars, 0, i + 1) + "A" + new string(chars, i + 1, chars.Length - i - 1);
            }
            return (chars.Length > 0 && char.IsLower(chars[0]) ? "a" : "A") + new string(chars);
        }

        /// <summary>Equal ignoring case and the spaces round them, or, both being numbers, of equal value.</summary>
        public static bool IsLike(this string s, string other)
        {
            double a, b;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && double.TryParse(other, NumberStyles.Float, CultureInfo.InvariantCulture, out b))
                return a.EQ(b);
            return (s ?? "").Trim().IsEqualTo((other ?? "").Trim());
        }

        /// <summary>Matches a regular expression of the whole text, ignoring case.</summary>
        public static bool IsMatchingTo(this string s, string pattern) =>
            Regex.IsMatch(s ?? "", "^(?:" + pattern + ")$", RegexOptions.IgnoreCase);

        /// <summary>True, after telling the user, when the file exists and is read-only.</summary>
        public static bool IsFileReadOnlyMsg(this string path)
        {
            if (!System.IO.File.Exists(path) || !new System.IO.FileInfo(path).IsReadOnly) return false;
            Messages.ShowWarning(string.Format(Locale._T("The file {0} is read only."), path));
            return true;
        }

        /// <summary>The number at the start of a value shown with its unit ("12.5 mm" gives "12.5").</summary>
        public static string StripUnits(this string s) => Regex.Match(s ?? "", @"^\s*[-+]?[0-9]*[.,]?[0-9]+([eE][-+]?[0-9]+)?").Value.Trim();

        /// <summary>A number typed with a point or a comma, written with the user's decimal separator.</summary>
        public static string GetRegionalNumber(this string s) => Regex.Replace((s ?? "").Trim(), "[.,]", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

        public static bool IsNumeric(this string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
        }

        /// <summary>The number the text holds (in the user's format), else the text itself.</summary>
        public static object ToObject(this string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? (object)d : s;
        }

        public static int ToInt(this string s, int defaultValue = 0)
        {
            int i;
            return int.TryParse((s ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }

        /// <summary>The number the text holds, written with a point or in the user's format.</summary>
        public static double ToDouble(this string s, double defaultValue = 0)
        {
            double d;
            var t = (s ?? "").Trim();
            return double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d) || double.TryParse(t, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : defaultValue;
        }

        public static byte ToByte(this string s)
        {
            byte b;
            return byte.TryParse((s ?? "").Trim(), out b) ? b : (byte)0;
        }

        /// <summary>Each word with a capital first letter and the rest in small letters.</summary>
        public static string ToTitleCase(this string s) => CultureInfo.CurrentCulture.TextInfo.ToTitleCase((s ?? "").ToLower());

        /// <summary>The text in the user's language.</summary>
        public static string Translate(this string s) => Locale._T(s);

        /// <summary>Replaces every match of the regular expression pattern.</summary>
        public static string ReplaceWith(this string s, string pattern, string replacement) => Regex.Replace(s, pattern, replacement.Replace("$", "$$"));

        /// <summary>Splits on the whole separator string, keeping empty parts.</summary>
        public static string[] Split(this string s, string separator) => s.Split(new[] { separator }, StringSplitOptions.None);

        /// <summary>The text in upper case, but for the parts that one of the patterns (regular expressions, as
        /// "\d mm") matches: those keep their case.</summary>
        public static string ToUpper(this string s, List<string> exceptions) => s.ChangeCase(exceptions, char.ToUpper);

        /// <summary>The text in lower case, but for the parts that one of the patterns matches.</summary>
        public static string ToLower(this string s, List<string> exceptions) => s.ChangeCase(exceptions, char.ToLower);

        static string ChangeCase(this string s, List<string> exceptions, Func<char, char> change)
        {
            var chars = (s ?? "").ToCharArray();
            var keep = new bool[chars.Length];
            foreach (var pattern in exceptions)
                foreach (Match m in Regex.Matches(s ?? "", pattern))
                    for (int i = m.Index; i < m.Index + m.Length; i++) keep[i] = true;
            for (int i = 0; i < chars.Length; i++)
                if (!keep[i]) chars[i] = change(chars[i]);
            return new string(chars);
        }

        /// <summary>"true"/"false" in any case; anything else is false.</summary>
        public static bool ToBoolean(this string s)
        {
            bool b;
            return bool.TryParse((s ?? "").Trim(), out b) && b;
        }
    }

    public static class DoubleExtensions
    {
        /// <summary>Equal within the tolerance (1e-9 by default).</summary>
        public static bool EQ(this double a, double b, double tolerance = 1e-9) => System.Math.Abs(a - b) <= tolerance;

        public static int ToInt(this double d) => (int)System.Math.Round(d);

        public static int ToInt(this decimal d) => (int)System.Math.Round(d);

        public static double ToDouble(this int i) => i;

        public static int ToInt(this bool b) => b ? 1 : 0;

        public static bool ToBool(this int i) => i != 0;
    }

    public static class EnumExtensions
    {
        /// <summary>The member's Description attribute, or its name.</summary>
        public static string ToDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute?.Description ?? value.ToString();
        }
    }
}
