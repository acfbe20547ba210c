// Stand-in for Microsoft Office Excel (Worksheet, PageSetup, PivotTables): a sheet keeps its cells in
// memory (value and number format per cell), its local names, page setup and query tables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    internal class Cell
    {
        internal object Value;
        internal string NumberFormat;
        internal Cell Clone() { return new Cell { Value = Value, NumberFormat = NumberFormat }; }
    }

    public class Worksheet
    {
        internal const int MaxRows = 1048576, MaxCols = 16384;
        internal readonly Workbook wb;
        internal string name;
        internal Dictionary<long, Cell> cells = new Dictionary<long, Cell>();
        internal Range selection;
        internal readonly List<WeakReference<Range>> live = new List<WeakReference<Range>>();
        internal readonly List<QueryTable> queryTables = new List<QueryTable>();
        internal readonly PivotTables pivotTables = new PivotTables();
        internal XlSheetVisibility visible = XlSheetVisibility.xlSheetVisible;
        internal readonly PageSetup pageSetup;

        internal Worksheet(Workbook wb, string name)
        {
            this.wb = wb;
            this.name = name;
            selection = new Range(this, 1, 1, 1, 1, RangeKind.Cells, false);
            pageSetup = new PageSetup(this);
        }

        internal static long Key(int r, int c) { return ((long)r << 20) | (uint)c; }
        internal Cell GetCell(int r, int c, bool create)
        {
            Cell cell;
            if (!cells.TryGetValue(Key(r, c), out cell) && create) cells[Key(r, c)] = cell = new Cell();
            return cell;
        }
        internal IEnumerable<KeyValuePair<long, Cell>> CellsIn(int r1, int c1, int r2, int c2)
        {
            return cells.Where(kv => { int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF); return r >= r1 && r <= r2 && c >= c1 && c <= c2; }).ToList();
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (string.IsNullOrEmpty(value) || value.Length > 31 || value.IndexOfAny(new[] { '[', ']', ':', '*', '?', '/', '\\' }) >= 0)
                    throw Err.Fail("The sheet name is not valid: " + value);
                if (wb.sheets.Any(s => s != this && string.Equals(s.name, value, StringComparison.OrdinalIgnoreCase)))
                    throw Err.Fail("A sheet with this name already exists: " + value);
                name = value;
            }
        }
        public object Parent { get { return wb; } }
        public Application Application { get { return wb.app; } }
        public XlSheetVisibility Visible { get { return visible; } set { visible = value; } }
        public Names Names { get { return new Names(wb, this); } }
        public PageSetup PageSetup { get { return pageSetup; } }
        public QueryTables QueryTables { get { return new QueryTables(this); } }
        /// <summary>All the sheet's pivot tables (the stand-in takes no index).</summary>
        public object PivotTables(object Index) { return pivotTables; }

        public Range Cells { get { return new Range(this, 1, 1, MaxRows, MaxCols); } }
        public Range Rows { get { return new Range(this, 1, 1, MaxRows, MaxCols, RangeKind.Rows); } }
        public Range Columns { get { return new Range(this, 1, 1, MaxRows, MaxCols, RangeKind.Columns); } }

        /// <summary>The block from the first to the last cell that holds a value or a format (A1 on an empty sheet).</summary>
        public Range UsedRange
        {
            get
            {
                if (cells.Count == 0) return new Range(this, 1, 1, 1, 1);
                int r1 = cells.Keys.Min(k => (int)(k >> 20)), r2 = cells.Keys.Max(k => (int)(k >> 20));
                int c1 = cells.Keys.Min(k => (int)(k & 0xFFFFF)), c2 = cells.Keys.Max(k => (int)(k & 0xFFFFF));
                return new Range(this, r1, c1, r2, c2);
            }
        }

        /// <summary>A range from two cells or ranges (their bounding block), or from an address or a defined name.</summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            wb.CheckOpen();
            Range a = Cell1 as Range ?? Resolve(Convert.ToString(Cell1));
            if (a.ws != this) throw Err.Fail("The range is not on this sheet");
            if (Err.IsMissing(Cell2)) return a;
            Range b = Cell2 as Range ?? Resolve(Convert.ToString(Cell2));
            if (b.ws != this) throw Err.Fail("The range is not on this sheet");
            return new Range(this, Math.Min(a.r1, b.r1), Math.Min(a.c1, b.c1), Math.Max(a.r2, b.r2), Math.Max(a.c2, b.c2));
        }

        Range Resolve(string text)
        {
            int r1, c1, r2, c2;
            string sheet;
            if (Address.TryParse(text, out r1, out c1, out r2, out c2, out sheet))
            {
                if (sheet != null && !string.Equals(sheet, name, StringComparison.OrdinalIgnoreCase)) throw Err.Fail("The range is not on this sheet");
                return new Range(this, r1, c1, r2, c2);
            }
            DefinedName n = wb.names.FirstOrDefault(x => x.scope == this && string.Equals(x.local, text, StringComparison.OrdinalIgnoreCase))
                  ?? wb.names.FirstOrDefault(x => x.scope == null && string.Equals(x.local, text, StringComparison.OrdinalIgnoreCase));
            if (n == null || n.ws != this) throw Err.Fail("Method 'Range' failed: " + text);
            return n.RefersToRange;
        }

        public void Activate()
        {
            wb.CheckOpen();
            if (visible != XlSheetVisibility.xlSheetVisible) throw Err.Fail("A hidden sheet cannot be activated");
            wb.active = this;
        }

        /// <summary>Removes the sheet; names that refer to it are dropped. The last visible sheet cannot go.</summary>
        public void Delete()
        {
            wb.CheckOpen();
            if (!wb.sheets.Contains(this)) throw Err.Fail("The sheet has been deleted");
            if (visible == XlSheetVisibility.xlSheetVisible && wb.sheets.Count(s => s.visible == XlSheetVisibility.xlSheetVisible) == 1)
                throw Err.Fail("A workbook must keep at least one visible sheet");
            int i = wb.sheets.IndexOf(this);
            wb.sheets.Remove(this);
            wb.names.RemoveAll(n => n.ws == this || n.scope == this);
            if (wb.active == this) wb.active = wb.sheets.Skip(Math.Max(0, i - 1)).Concat(wb.sheets).First(s => s.visible == XlSheetVisibility.xlSheetVisible);
        }

        /// <summary>Copies the sheet (cells, local names, page setup) after After, into that sheet's workbook; the copy becomes active.</summary>
        public void Copy(object Before, object After)
        {
            Worksheet at = (Worksheet)After;
            Workbook target = at.wb;
            string n = name;
            for (int i = 2; target.sheets.Any(s => string.Equals(s.name, n, StringComparison.OrdinalIgnoreCase)); i++) n = name + " (" + i + ")";
            Worksheet copy = new Worksheet(target, n);
            foreach (var kv in cells) copy.cells[kv.Key] = kv.Value.Clone();
            copy.pageSetup.PrintTitleColumns = pageSetup.PrintTitleColumns;
            target.sheets.Insert(target.sheets.IndexOf(at) + 1, copy);
            foreach (DefinedName local in wb.names.Where(x => x.scope == this && x.ws == this).ToList())
                Names.Define(target, Address.SheetPrefix(copy.name) + local.local, copy, local.r1, local.c1, local.r2, local.c2);
            target.active = copy;
        }
    }

    public class PageSetup
    {
        readonly Worksheet ws;
        internal PageSetup(Worksheet ws) { this.ws = ws; }

        /// <summary>The print area is the sheet's local name Print_Area; setting it (re)defines that name.</summary>
        public string PrintArea { set { Define("Print_Area", value, false); } }
        /// <summary>The rows printed on every page are the sheet's local name Print_Titles, kept like the print area.</summary>
        public string PrintTitleRows { set { Define("Print_Titles", value, true); } }
        public string PrintTitleColumns { get; set; }

        void Define(string name, string address, bool wholeRows)
        {
            Range r = ws.get_Range(address, null);
            Names.Define(ws.wb, Address.SheetPrefix(ws.name) + name, ws, r.r1, wholeRows ? 1 : r.c1, r.r2, wholeRows ? Worksheet.MaxCols : r.c2);
        }
    }

    public class PivotTables : List<PivotTable> { }

    /// <summary>A pivot table read from a workbook: the stand-in computes no pivots, so a refresh changes nothing.</summary>
    public class PivotTable
    {
        public bool RefreshTable() { return true; }
    }

    /// <summary>A1 addresses: "A1", "$A$1:$B$2", "1:3" (rows), "A:C" (columns), optionally after "Sheet!".</summary>
    internal static class Address
    {
        static readonly Regex Cell = new Regex(@"^\$?([A-Za-z]{1,3})\$?(\d{1,7})$");
        static readonly Regex Row = new Regex(@"^\$?(\d{1,7})$");
        static readonly Regex Col = new Regex(@"^\$?([A-Za-z]{1,3})$");

        internal static string ColumnName(int c)
        {
            string s = "";
            for (; c > 0; c = (c - 1) / 26) s = (char)('A' + (c - 1) % 26) + s;
            return s;
        }
        static int ColumnNumber(string s)
        {
            int c = 0;
            foreach (char ch in s.ToUpperInvariant()) c = c * 26 + (ch - 'A' + 1);
            return c;
        }
        internal static string SheetPrefix(string sheet)
        {
            return Regex.IsMatch(sheet, @"^[A-Za-z_][A-Za-z0-9_.]*$") ? sheet + "!" : "'" + sheet.Replace("'", "''") + "'!";
        }

        /// <summary>The absolute address of a block.</summary>
        internal static string Format(int r1, int c1, int r2, int c2)
        {
            string R(int r) { return "$" + r; }
            string C(int c) { return "$" + ColumnName(c); }
            if (c1 == 1 && c2 == Worksheet.MaxCols) return R(r1) + ":" + R(r2);
            if (r1 == 1 && r2 == Worksheet.MaxRows) return C(c1) + ":" + C(c2);
            string first = C(c1) + R(r1);
            return (r1 == r2 && c1 == c2) ? first : first + ":" + C(c2) + R(r2);
        }

        internal static bool TryParse(string text, out int r1, out int c1, out int r2, out int c2, out string sheet)
        {
            r1 = c1 = r2 = c2 = 0;
            sheet = null;
            if (string.IsNullOrWhiteSpace(text)) return false;
            text = text.Trim().TrimStart('=');
            int bang = text.LastIndexOf('!');
            if (bang >= 0)
            {
                sheet = text.Substring(0, bang).Trim('\'').Replace("''", "'");
                text = text.Substring(bang + 1);
            }
            string[] parts = text.Split(':');
            if (parts.Length > 2) return false;
            string a = parts[0], b = parts.Length == 2 ? parts[1] : parts[0];
            Match ma = Cell.Match(a), mb = Cell.Match(b);
            if (ma.Success && mb.Success)
            {
                r1 = int.Parse(ma.Groups[2].Value); c1 = ColumnNumber(ma.Groups[1].Value);
                r2 = int.Parse(mb.Groups[2].Value); c2 = ColumnNumber(mb.Groups[1].Value);
            }
            else if (parts.Length == 2 && Row.IsMatch(a) && Row.IsMatch(b))
            {
                r1 = int.Parse(a.TrimStart('$')); r2 = int.Parse(b.TrimStart('$')); c1 = 1; c2 = Worksheet.MaxCols;
            }
            else if (parts.Length == 2 && Col.IsMatch(a) && Col.IsMatch(b))
            {
                c1 = ColumnNumber(a.TrimStart('$')); c2 = ColumnNumber(b.TrimStart('$')); r1 = 1; r2 = Worksheet.MaxRows;
            }
            else return false;
            if (r1 > r2) { int t = r1; r1 = r2; r2 = t; }
            if (c1 > c2) { int t = c1; c1 = c2; c2 = t; }
            return r1 >= 1 && c1 >= 1 && r2 <= Worksheet.MaxRows && c2 <= Worksheet.MaxCols;
        }
    }
}
