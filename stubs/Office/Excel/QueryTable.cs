// Stand-in for Microsoft Office Excel (QueryTables, QueryTable): a text-file query ("TEXT;<path>") that
// reads a delimited file into the sheet at its destination, overwriting the cells there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public class QueryTables
    {
        readonly Worksheet ws;
        internal QueryTables(Worksheet ws) { this.ws = ws; }
        public QueryTable this[object Index] { get { return Err.Item(ws.queryTables, Index, q => q.Name); } }
        public QueryTable Add(object Connection, Range Destination, object Sql)
        {
            QueryTable qt = new QueryTable(Convert.ToString(Connection).Substring("TEXT;".Length), Destination);
            ws.queryTables.Add(qt);
            return qt;
        }
    }

    public class QueryTable
    {
        readonly string file;
        readonly Range destination;
        internal QueryTable(string file, Range destination) { this.file = file; this.destination = destination; }

        public string Name { get; set; }
        public bool FieldNames { get; set; }
        public bool RowNumbers { get; set; }
        public bool FillAdjacentFormulas { get; set; }
        public bool PreserveFormatting { get; set; }
        public bool RefreshOnFileOpen { get; set; }
        public bool SaveData { get; set; }
        public XlCellInsertionMode RefreshStyle { get; set; }
        public XlTextParsingType TextFileParseType { get; set; }
        public XlTextQualifier TextFileTextQualifier { get; set; }
        public string TextFileDecimalSeparator { get; set; }
        public string TextFileThousandsSeparator { get; set; }
        public bool TextFileConsecutiveDelimiter { get; set; }
        public bool TextFileSemicolonDelimiter { get; set; }
        public bool TextFileTabDelimiter { get; set; }
        public bool TextFileSpaceDelimiter { get; set; }
        public bool TextFileCommaDelimiter { get; set; }
        public string TextFileOtherDelimiter { get; set; }
        public Range ResultRange { get; private set; }

        /// <summary>Reads every non-empty line of the file and writes the fields from the destination's first cell on.</summary>
        public bool Refresh(object BackgroundQuery)
        {
            if (!System.IO.File.Exists(file)) throw Err.Fail("Text file not found: " + file);
            var delims = new List<char>();
            if (TextFileSemicolonDelimiter) delims.Add(';');
            if (TextFileTabDelimiter) delims.Add('\t');
            if (TextFileSpaceDelimiter) delims.Add(' ');
            if (TextFileCommaDelimiter) delims.Add(',');
            if (!string.IsNullOrEmpty(TextFileOtherDelimiter)) delims.Add(TextFileOtherDelimiter[0]);
            var lines = System.IO.File.ReadAllLines(file).Where(l => l.Length > 0).ToList();
            var rows = lines.Select(l => Split(l, delims)).ToList();
            int cols = Math.Max(1, rows.Count == 0 ? 1 : rows.Max(r => r.Count));
            Range target = destination.get_Resize(Math.Max(1, rows.Count), cols);
            object[,] data = new object[Math.Max(1, rows.Count), cols];
            for (int i = 0; i < rows.Count; i++)
                for (int j = 0; j < rows[i].Count; j++) data[i, j] = rows[i][j];
            target.Value = data;
            ResultRange = target;
            return true;
        }

        List<object> Split(string line, List<char> delims)
        {
            var fields = new List<object>();
            var sb = new StringBuilder();
            bool quoted = false, wasQuoted = false;
            const char q = '"';
            for (int i = 0; i <= line.Length; i++)
            {
                if (i == line.Length || (!quoted && delims.Contains(line[i])))
                {
                    fields.Add(wasQuoted ? sb.ToString() : Convert(sb.ToString()));
                    sb.Clear(); wasQuoted = false;
                }
                else if (line[i] == q)
                {
                    if (quoted && i + 1 < line.Length && line[i + 1] == q) { sb.Append(q); i++; }
                    else { quoted = !quoted; wasQuoted = true; }
                }
                else sb.Append(line[i]);
            }
            return fields;
        }

        object Convert(string s)
        {
            if (s.Length == 0) return null;
            string n = s;
            if (!string.IsNullOrEmpty(TextFileThousandsSeparator)) n = n.Replace(TextFileThousandsSeparator, "");
            double d;
            return double.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : s;
        }
    }
}
