// Stand-in for AutoCAD's Autodesk.AutoCAD.Internal helpers and the dynamic block evaluation
// graph of Autodesk.AutoCAD.Internal.DatabaseServices. Plain in-memory objects, not the real AutoCAD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        /// <summary>The drawing window takes the keyboard; here the command line always has it.</summary>
        public static void SetFocusToDwgView() { }

        /// <summary>
        /// Matches a string against a wildcard pattern: ',' separates alternatives, a leading '~'
        /// negates, '*' any run, '?' one character, '#' a digit, '@' a letter, '.' a character that is
        /// neither, [..] a set ([~..] not in it), '`' takes the next character as it is.
        /// </summary>
        public static bool WcMatchEx(string str, string pattern, bool ignoreCase)
        {
            if (str == null || pattern == null) return false;
            foreach (string alt in SplitAlternatives(pattern))
            {
                string p = alt;
                bool negate = p.StartsWith("~") && p.Length > 1;
                if (negate) p = p.Substring(1);
                bool m = Regex.IsMatch(str, "^" + ToRegex(p) + "$", ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
                if (m != negate) return true;
            }
            return false;
        }

        private static IEnumerable<string> SplitAlternatives(string pattern)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] == '`' && i + 1 < pattern.Length) { sb.Append(pattern, i, 2); i++; }
                else if (pattern[i] == ',') { yield return sb.ToString(); sb.Clear(); }
                else sb.Append(pattern[i]);
            }
            yield return sb.ToString();
        }

        private static string ToRegex(string p)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < p.Length; i++)
            {
                char c = p[i];
                switch (c)
                {
                    case '`': if (i + 1 < p.Length) sb.Append(Regex.Escape(p[++i].ToString())); break;
                    case '*': sb.Append(".*"); break;
                    case '?': sb.Append('.'); break;
                    case '#': sb.Append("[0-9]"); break;
                    case '@': sb.Append("[A-Za-z]"); break;
                    case '.': sb.Append("[^A-Za-z0-9]"); break;
                    case '[':
                        int end = p.IndexOf(']', i + 1);
                        if (end < 0) { sb.Append(@"\["); break; }
                        string set = p.Substring(i + 1, end - i - 1);
                        bool not = set.StartsWith("~");
                        if (not) set = set.Substring(1);
                        sb.Append(not ? "[^" : "[").Append(set.Replace(@"\", @"\\").Replace("^", @"\^")).Append(']');
                        i = end;
                        break;
                    default: sb.Append(Regex.Escape(c.ToString())); break;
                }
            }
            return sb.ToString();
        }
    }
}

namespace Autodesk.AutoCAD.Internal.DatabaseServices
{
    // Nothing here makes a block's extension dictionary, so these objects are only ever read, and
    // hold nothing: they carry only the members the readers call.
    /// <summary>The evaluation graph of a dynamic block: its nodes by id.</summary>
    public class EvalGraph : DBObject
    {
        private readonly List<KeyValuePair<uint, DBObject>> m_nodes = new List<KeyValuePair<uint, DBObject>>();
        public int[] GetAllNodes() { return m_nodes.Select(n => (int)n.Key).ToArray(); }
        public DBObject GetNode(uint nodeId, OpenMode mode, Transaction transaction) { return m_nodes.FirstOrDefault(n => n.Key == nodeId).Value; }
    }

    public class BlockParameterPropertyDescriptor
    {
        public string PropertyName { get; }
        public bool ReadOnly { get; }
    }

    public class BlockParameter : DBObject
    {
        private readonly List<BlockParameterPropertyDescriptor> m_descriptors = new List<BlockParameterPropertyDescriptor>();
        public IEnumerable<BlockParameterPropertyDescriptor> PropertyDescription { get { return m_descriptors.ToList(); } }
    }

    public enum PropertyUnits { }

    public class LookupColumnDescriptor
    {
        public uint ConnectableId { get; }
        public bool IsOutputColumn { get; }
        public PropertyUnits PropertyUnits { get; }
    }

    public class LookupColumnDescriptorCollection : IEnumerable
    {
        private readonly List<LookupColumnDescriptor> m_items = new List<LookupColumnDescriptor>();
        public int Count { get { return m_items.Count; } }
        public LookupColumnDescriptor this[int index] { get { return m_items[index]; } }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    /// <summary>A lookup action: a table of rows, one value per column, row after row.</summary>
    public class BlockLookupAction : DBObject
    {
        private readonly object[] m_table = new object[0];
        private readonly LookupColumnDescriptorCollection m_columns = new LookupColumnDescriptorCollection();
        public int NumberOfRows { get { return m_columns.Count == 0 ? 0 : m_table.Length / m_columns.Count; } }
        public void GetLookupTable(out Array table, out LookupColumnDescriptorCollection columns) { table = (object[])m_table.Clone(); columns = m_columns; }
    }
}
