using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Altavan.Library.Components
{
    /// <summary>
    /// Orders texts as people read them: runs of digits compare by their value ("2" before "10"), the rest
    /// ignoring case. Ascending or descending.
    /// </summary>
    public class NaturalSortComparer<T> : IComparer<T>
    {
        static readonly Regex Parts = new Regex(@"\d+|\D+");
        readonly bool _ascending;

        public NaturalSortComparer(bool ascending)
        {
            _ascending = ascending;
        }

        public int Compare(T x, T y)
        {
            var a = Parts.Matches(x?.ToString() ?? string.Empty);
            var b = Parts.Matches(y?.ToString() ?? string.Empty);
            var result = 0;
            for (var i = 0; result == 0 && i < System.Math.Min(a.Count, b.Count); i++)
            {
                decimal m, n;
                result = decimal.TryParse(a[i].Value, out m) && decimal.TryParse(b[i].Value, out n)
                    ? m.CompareTo(n)
                    : string.Compare(a[i].Value, b[i].Value, StringComparison.OrdinalIgnoreCase);
            }
            if (result == 0)
            {
                result = a.Count.CompareTo(b.Count);
            }
            return _ascending ? result : -result;
        }
    }
}
