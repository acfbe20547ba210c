using System;
using System.Globalization;

namespace melrorio.Settings
{
    /// <summary>
    /// Splits setting keys and reads setting texts.
    /// </summary>
    public static class xx_ParserHelper
    {
        /// <summary>
        /// Splits a key of the form "[section]name" into its section path and name.
        /// A key without brackets names a value outside any section, and gives an empty path.
        /// </summary>
        public static void ParseQueryLine(string queryLine, out string path, out string name)
        {
            path = string.Empty;
            name = (queryLine ?? string.Empty).Trim();
            if (name.StartsWith("["))
            {
                int end = name.IndexOf(']');
                if (end > 0)
                {
                    path = name.Substring(1, end - 1).Trim();
                    name = name.Substring(end + 1).Trim();
                }
            }
        }

        /// <summary>
        /// "true", "yes", "on" and whole numbers other than 0 are true; any other text is false.
        /// </summary>
        internal static bool ParseBool(string text)
        {
            text = (text ?? string.Empty).Trim();
            long number;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                return number != 0;
            return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase)
                || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase)
                || string.Equals(text, "on", StringComparison.OrdinalIgnoreCase);
        }
    }
}
