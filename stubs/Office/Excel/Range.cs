// Stand-in for Microsoft Office Excel (Range): a block of cells of a worksheet, by first and last row and
// column. Values and number formats live in the worksheet's cells; inserting or deleting rows moves the
// cells below, the names that refer to them and the Range objects on them (the selection keeps its address).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    internal enum RangeKind { Cells, Rows, Columns }

    public class Range
    {
        internal readonly Worksheet ws;
        internal int r1, c1, r2, c2;
        readonly RangeKind kind;

        internal Range(Worksheet ws, int r1, int c1, int r2, int c2, RangeKind kind = RangeKind.Cells, bool live = true)
        {
            if (r1 < 1 || c1 < 1 || r2 > Worksheet.MaxRows || c2 > Worksheet.MaxCols || r2 < r1 || c2 < c1)
                throw Err.Fail("The range lies outside the worksheet");
            this.ws = ws; this.r1 = r1; this.c1 = c1; this.r2 = r2; this.c2 = c2; this.kind = kind;
            if (live) ws.live.Add(new WeakReference<Range>(this));
        }

        int RowCount { get { return r2 - r1 + 1; } }
        int ColCount { get { return c2 - c1 + 1; } }

        public Worksheet Worksheet { get { return ws; } }
        public Application Application { get { return ws.wb.app; } }
        public int Row { get { return r1; } }
        public int Column { get { return c1; } }
        public int Count { get { return kind == RangeKind.Rows ? RowCount : kind == RangeKind.Columns ? ColCount : RowCount * ColCount; } }
        public Range Rows { get { return new Range(ws, r1, c1, r2, c2, RangeKind.Rows); } }
        public Range Columns { get { return new Range(ws, r1, c1, r2, c2, RangeKind.Columns); } }
        public Range Cells { get { return new Range(ws, r1, c1, r2, c2); } }
        public Range EntireRow { get { return new Range(ws, r1, 1, r2, Worksheet.MaxCols); } }

        /// <summary>The cell at a row and column counted from this range's first cell (1, 1).</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int r = r1 + Convert.ToInt32(RowIndex) - 1, c = c1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(ws, r, c, r, c);
            }
        }

        public Range get_Resize(object RowSize, object ColumnSize)
        {
            int rows = Convert.ToInt32(RowSize), cols = Convert.ToInt32(ColumnSize);
            if (rows < 1 || cols < 1) throw Err.Fail("Resize needs at least one row and one column");
            return new Range(ws, r1, c1, r1 + rows - 1, c1 + cols - 1);
        }

        public Range get_Offset(object RowOffset, object ColumnOffset)
        {
            int dr = Convert.ToInt32(RowOffset), dc = Convert.ToInt32(ColumnOffset);
            return new Range(ws, r1 + dr, c1 + dc, r2 + dr, c2 + dc);
        }

        /// <summary>A two-dimensional array fills the block from its first element; any other value goes in every cell.</summary>
        public object Value
        {
            set
            {
                ws.wb.CheckOpen();
                object[,] data = value as object[,];
                for (int r = r1; r <= r2; r++)
                    for (int c = c1; c <= c2; c++)
                        if (data == null) SetValue(r, c, value);
                        else if (r - r1 < data.GetLength(0) && c - c1 < data.GetLength(1)) SetValue(r, c, data[r - r1, c - c1]);
            }
        }

        void SetValue(int r, int c, object v)
        {
            if (v is byte || v is sbyte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong || v is float || v is decimal)
                v = Convert.ToDouble(v);
            else if (v is char) v = v.ToString();
            else if (v != null && !(v is string || v is double || v is bool || v is DateTime))
                throw Err.Fail("A cell cannot hold a value of type " + v.GetType().Name);
            if (v == null) { Cell cell = ws.GetCell(r, c, false); if (cell != null) cell.Value = null; }
            else ws.GetCell(r, c, true).Value = v;
        }

        /// <summary>Get: the defined name that refers to exactly this block. Set: defines (or moves) that name to this block.</summary>
        public object Name
        {
            get
            {
                return ws.wb.names.Where(n => n.ws == ws && n.r1 == r1 && n.c1 == c1 && n.r2 == r2 && n.c2 == c2).OrderBy(n => n.scope == null ? 0 : 1).FirstOrDefault()
                    ?? throw Err.Fail("No name refers to this range");
            }
            set { Names.Define(ws.wb, Convert.ToString(value), ws, r1, c1, r2, c2); }
        }

        /// <summary>The format text of every cell of the block.</summary>
        public object NumberFormat { set { for (int r = r1; r <= r2; r++) for (int c = c1; c <= c2; c++) ws.GetCell(r, c, true).NumberFormat = Convert.ToString(value); } }
        /// <summary>The stand-in keeps one format text per cell; the local form is that same text.</summary>
        public object NumberFormatLocal { set { NumberFormat = value; } }

        public object ClearContents() { foreach (var kv in ws.CellsIn(r1, c1, r2, c2)) kv.Value.Value = null; return true; }
        public object ClearFormats() { foreach (var kv in ws.CellsIn(r1, c1, r2, c2)) kv.Value.NumberFormat = null; return true; }
        public object Clear() { foreach (var kv in ws.CellsIn(r1, c1, r2, c2)) ws.cells.Remove(kv.Key); return true; }

        /// <summary>Deletes the cells; the cells below move up.</summary>
        public object Delete(object Shift) { ShiftRows(r1, -RowCount); return true; }

        /// <summary>Inserts empty cells in place of this block; the cells from here down move down.</summary>
        public object Insert(object Shift) { ShiftRows(r1, RowCount); return true; }

        void ShiftRows(int at, int n)
        {
            ws.wb.CheckOpen();
            var moved = new Dictionary<long, Cell>();
            foreach (var kv in ws.cells)
            {
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                if (c < c1 || c > c2 || r < at) { moved[kv.Key] = kv.Value; continue; }
                if (n < 0 && r < at - n) continue;
                int nr = r + n;
                if (nr <= Worksheet.MaxRows) moved[Worksheet.Key(nr, c)] = kv.Value;
            }
            ws.cells = moved;
            foreach (DefinedName name in ws.wb.names.Where(x => x.ws == ws && x.c1 >= c1 && x.c2 <= c2))
                if (!Shift(ref name.r1, ref name.r2, at, n)) name.ws = null;
            // Range objects move too; one whose cells are all deleted keeps its address and moves no more.
            ws.live.RemoveAll(w => !w.TryGetTarget(out Range r) || (r.c1 >= c1 && r.c2 <= c2 && !Shift(ref r.r1, ref r.r2, at, n)));
        }

        /// <summary>Moves the rows r1..r2 for n rows inserted (n &gt; 0) or -n rows deleted at row at; false when they are all deleted.</summary>
        static bool Shift(ref int r1, ref int r2, int at, int n)
        {
            if (n > 0)
            {
                if (r1 >= at) { r1 += n; r2 += n; }
                else if (r2 >= at) r2 += n;
                r2 = Math.Min(r2, Worksheet.MaxRows);
                r1 = Math.Min(r1, r2);
                return true;
            }
            int m = -n;
            int s = r1 < at ? r1 : (r1 >= at + m ? r1 - m : at);
            int e = r2 < at ? r2 : (r2 >= at + m ? r2 - m : at - 1);
            if (e < s) return false;
            r1 = s; r2 = e;
            return true;
        }

        /// <summary>Selects the block; its sheet must be the active sheet of its workbook.</summary>
        public object Select()
        {
            ws.wb.CheckOpen();
            if (ws.wb.active != ws) throw Err.Fail("Select method of Range class failed");
            ws.selection = new Range(ws, r1, c1, r2, c2, RangeKind.Cells, false);
            return true;
        }

        /// <summary>Sorts the rows of the block top to bottom, ascending on the column of Key1.
        /// Order: numbers, text (case-insensitive), booleans, empty cells last.</summary>
        public object Sort(object Key1, XlSortOrder Order1, object Key2, object Type, XlSortOrder Order2, object Key3, XlSortOrder Order3,
            XlYesNoGuess Header, object OrderCustom, object MatchCase, XlSortOrientation Orientation, XlSortMethod SortMethod)
        {
            int keyCol = ((Range)Key1).c1;
            if (keyCol < c1 || keyCol > c2) throw Err.Fail("The sort key lies outside the range");
            int first = r1;
            var rows = new List<Dictionary<int, Cell>>();
            for (int r = first; r <= r2; r++)
            {
                var row = new Dictionary<int, Cell>();
                for (int c = c1; c <= c2; c++) { Cell cell; if (ws.cells.TryGetValue(Worksheet.Key(r, c), out cell)) { row[c] = cell; ws.cells.Remove(Worksheet.Key(r, c)); } }
                rows.Add(row);
            }
            Comparison<Dictionary<int, Cell>> cmp = (a, b) =>
            {
                Cell ca, cb;
                object va = a.TryGetValue(keyCol, out ca) ? ca.Value : null, vb = b.TryGetValue(keyCol, out cb) ? cb.Value : null;
                if (va == null || vb == null) return (va == null ? 1 : 0) - (vb == null ? 1 : 0);
                int ra = Rank(va), rb = Rank(vb);
                return ra != rb ? ra.CompareTo(rb)
                    : va is string ? string.Compare((string)va, (string)vb, StringComparison.OrdinalIgnoreCase)
                    : Comparer<object>.Default.Compare(va is DateTime ? ((DateTime)va).ToOADate() : va, vb is DateTime ? ((DateTime)vb).ToOADate() : vb);
            };
            var sorted = rows.Select((row, i) => new { row, i }).OrderBy(x => x.row, Comparer<Dictionary<int, Cell>>.Create(cmp)).ThenBy(x => x.i).Select(x => x.row).ToList();
            for (int i = 0; i < sorted.Count; i++) foreach (var kv in sorted[i]) ws.cells[Worksheet.Key(first + i, kv.Key)] = kv.Value;
            return true;
        }
        static int Rank(object v) { return v is double || v is DateTime ? 0 : v is string ? 1 : 2; }

        /// <summary>Copies values and formats to Destination's first cell; without a destination the block goes to the clipboard.</summary>
        public object Copy(object Destination)
        {
            Range dest = Destination as Range;
            if (dest == null) ws.wb.app.clipboard = this;
            else PasteFrom(this, dest, true);
            return true;
        }

        /// <summary>Pastes the values of the clipboard block at this range's first cell.</summary>
        public object PasteSpecial(XlPasteType Paste, XlPasteSpecialOperation Operation, object SkipBlanks, object Transpose)
        {
            Range src = ws.wb.app.clipboard;
            if (src == null) throw Err.Fail("PasteSpecial method of Range class failed: nothing was copied");
            PasteFrom(src, this, false);
            return true;
        }

        static void PasteFrom(Range src, Range dest, bool formats)
        {
            var snapshot = src.ws.CellsIn(src.r1, src.c1, src.r2, src.c2).Select(kv => new { r = (int)(kv.Key >> 20) - src.r1, c = (int)(kv.Key & 0xFFFFF) - src.c1, cell = kv.Value.Clone() }).ToList();
            Range block = new Range(dest.ws, dest.r1, dest.c1, dest.r1 + src.RowCount - 1, dest.c1 + src.ColCount - 1);
            block.ClearContents();
            if (formats) block.ClearFormats();
            foreach (var x in snapshot)
            {
                Cell cell = dest.ws.GetCell(dest.r1 + x.r, dest.c1 + x.c, true);
                cell.Value = x.cell.Value;
                if (formats) cell.NumberFormat = x.cell.NumberFormat;
            }
        }

        /// <summary>The absolute A1 address.</summary>
        public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
        {
            return Address.Format(r1, c1, r2, c2);
        }
    }
}
