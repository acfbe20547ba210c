// Stand-in for SpreadsheetGear (ranges): a range is a fixed block of cells of one worksheet, rows and columns
// counted from 0; it does not move when columns are inserted or deleted. Setting a text value reads it as a number
// in the workbook set's culture unless the cell's number format is text ("@").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SpreadsheetGear
{
    public enum FindLookIn { Values }
    public enum LookAt { Whole }
    public enum SearchOrder { ByRows }
    public enum SearchDirection { Next }
    public enum ValidationType { List }
    public enum ValidationAlertStyle { Warning }
    public enum ValidationOperator { None }

    public interface IRange : IEnumerable
    {
        object Value { get; set; }
        string NumberFormat { get; set; }
        IFont Font { get; }
        IInterior Interior { get; }
        IValidation Validation { get; }
        int Row { get; }
        int Column { get; }
        int Count { get; }
        IRange Cells { get; }
        IRange Rows { get; }
        IRange Columns { get; }
        IRange EntireColumn { get; }
        IRange this[int row, int column] { get; }
        IRange this[int row1, int column1, int row2, int column2] { get; }
        IRange Offset(int rowOffset, int columnOffset);
        void Insert();
        void Delete();
        void Copy(IRange destination);
        void Clear();
        void Select();
        void AutoFilter();
        void AutoFit();
        IRange Find(object what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool matchCase);
    }

    public interface IFont
    {
        Color Color { get; set; }
        bool Bold { get; set; }
    }

    public interface IInterior
    {
        Color Color { get; set; }
    }

    public interface IValidation
    {
        void Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, string formula1, string formula2);
        bool ShowError { get; set; }
    }

    /// <summary>A list validation: the cell's value is picked from the cells Formula1 names.</summary>
    class Validation
    {
        internal ValidationAlertStyle AlertStyle;
        internal string Formula1;
        internal bool ShowError = true;
        internal Validation Clone() => (Validation)MemberwiseClone();
    }

    class Range : IRange, IFont, IInterior, IValidation
    {
        enum Kind { Cells, Rows, Columns }
        internal readonly Worksheet Sheet;
        internal readonly int R1, C1, R2, C2;
        readonly Kind _kind;

        internal Range(Worksheet sheet, int r1, int c1, int r2, int c2) : this(sheet, r1, c1, r2, c2, Kind.Cells) { }
        Range(Worksheet sheet, int r1, int c1, int r2, int c2, Kind kind)
        {
            Sheet = sheet; R1 = Math.Max(0, r1); C1 = Math.Max(0, c1); R2 = r2; C2 = c2; _kind = kind;
        }

        IEnumerable<Cell> StoredCells(bool create)
        {
            if (create) return Addresses().Select(a => Sheet.Get(a.Key, a.Value, true)).ToList();
            return Sheet.Cells_.Where(kv => In(Worksheet.RowOf(kv.Key), Worksheet.ColOf(kv.Key))).Select(kv => kv.Value).ToList();
        }
        IEnumerable<KeyValuePair<int, int>> Addresses()
        {
            for (int r = R1; r <= R2; r++)
                for (int c = C1; c <= C2; c++) yield return new KeyValuePair<int, int>(r, c);
        }
        internal bool In(int row, int col) => row >= R1 && row <= R2 && col >= C1 && col <= C2;
        Cell First => Sheet.Get(R1, C1, false);

        public object Value
        {
            get { return First?.Value; }
            set { foreach (Cell c in StoredCells(true)) c.Value = Read(value, c.NumberFormat); }
        }

        /// <summary>Text is kept as text under the "@" format; otherwise a number in the set's culture becomes a number.</summary>
        object Read(object value, string format)
        {
            var s = value as string;
            if (s != null)
            {
                double d;
                if (s.Length == 0) return null;
                if (format != "@" && double.TryParse(s, NumberStyles.Float, Sheet.Workbook.Set.Culture, out d)) return d;
                return s;
            }
            if (value is int || value is long || value is float || value is decimal) return Convert.ToDouble(value);
            return value;
        }

        public string NumberFormat
        {
            get { return First?.NumberFormat ?? "General"; }
            set { foreach (Cell c in StoredCells(true)) c.NumberFormat = value; }
        }

        public IFont Font => this;
        public IInterior Interior => this;
        public IValidation Validation => this;
        Color IFont.Color { get { return First?.FontColor ?? default(Color); } set { foreach (Cell c in StoredCells(true)) c.FontColor = value; } }
        bool IFont.Bold { get { return First?.Bold ?? false; } set { foreach (Cell c in StoredCells(true)) c.Bold = value; } }
        Color IInterior.Color { get { return First?.Fill ?? Colors.Transparent; } set { foreach (Cell c in StoredCells(true)) c.Fill = value.IsTransparent ? (Color?)null : value; } }

        void IValidation.Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator validationOperator, string formula1, string formula2)
        {
            foreach (Cell c in StoredCells(true)) c.Validation = new Validation { AlertStyle = alertStyle, Formula1 = formula1 };
        }
        bool IValidation.ShowError
        {
            get { return First?.Validation?.ShowError ?? true; }
            set { foreach (Cell c in StoredCells(true)) if (c.Validation != null) c.Validation.ShowError = value; }
        }

        public int Row => R1;
        public int Column => C1;
        public int Count => _kind == Kind.Rows ? R2 - R1 + 1 : _kind == Kind.Columns ? C2 - C1 + 1 : (R2 - R1 + 1) * (C2 - C1 + 1);
        public IRange Cells => new Range(Sheet, R1, C1, R2, C2, Kind.Cells);
        public IRange Rows => new Range(Sheet, R1, C1, R2, C2, Kind.Rows);
        public IRange Columns => new Range(Sheet, R1, C1, R2, C2, Kind.Columns);
        public IRange EntireColumn => new Range(Sheet, 0, C1, Worksheet.MaxRows - 1, C2);

        /// <summary>The cell at row, column from the top left; of a Rows range the whole row, of a Columns range the whole column.</summary>
        public IRange this[int row, int column]
        {
            get
            {
                if (_kind == Kind.Rows) return new Range(Sheet, R1 + row, C1, R1 + row, C2);
                if (_kind == Kind.Columns) return new Range(Sheet, R1, C1 + column, R2, C1 + column);
                return new Range(Sheet, R1 + row, C1 + column, R1 + row, C1 + column);
            }
        }
        public IRange this[int row1, int column1, int row2, int column2] => new Range(Sheet, R1 + row1, C1 + column1, R1 + row2, C1 + column2);
        public IRange Offset(int rowOffset, int columnOffset) => new Range(Sheet, R1 + rowOffset, C1 + columnOffset, R2 + rowOffset, C2 + columnOffset, _kind);

        /// <summary>Inserts as many whole columns as the range spans, before its first column.</summary>
        public void Insert() => Sheet.ShiftColumns(C1, C2 - C1 + 1);

        /// <summary>Deletes the whole columns the range spans; the columns right of them move left.</summary>
        public void Delete() => Sheet.ShiftColumns(C2 + 1, -(C2 - C1 + 1));

        public void Copy(IRange destination)
        {
            var d = (Range)destination;
            foreach (var kv in Sheet.Cells_.Where(kv => In(Worksheet.RowOf(kv.Key), Worksheet.ColOf(kv.Key))).ToList())
                d.Sheet.Cells_[Worksheet.Key(Worksheet.RowOf(kv.Key) - R1 + d.R1, Worksheet.ColOf(kv.Key) - C1 + d.C1)] = kv.Value.Clone();
            double w;
            if (R1 == 0 && R2 == Worksheet.MaxRows - 1)
                for (int c = C1; c <= C2; c++)
                    if (Sheet.Widths.TryGetValue(c, out w)) d.Sheet.Widths[c - C1 + d.C1] = w;
        }

        public void Clear()
        {
            foreach (var key in Sheet.Cells_.Keys.Where(k => In(Worksheet.RowOf(k), Worksheet.ColOf(k))).ToList()) Sheet.Cells_.Remove(key);
        }

        public void Select() => Sheet.Selection = new Range(Sheet, R1, C1, R2, C2);
        public void AutoFilter() => Sheet.AutoFilter = new Range(Sheet, R1, C1, R2, C2);

        /// <summary>Each column gets the width (in characters) of its longest text.</summary>
        public void AutoFit()
        {
            foreach (var g in Sheet.Cells_.Where(kv => In(Worksheet.RowOf(kv.Key), Worksheet.ColOf(kv.Key)) && kv.Value.Value != null)
                .GroupBy(kv => Worksheet.ColOf(kv.Key)))
                Sheet.Widths[g.Key] = Math.Max(4, g.Max(kv => Text(kv.Value).Length) + 2);
        }

        internal string Text(Cell c) => c?.Value == null ? "" : c.Value is double ? ((double)c.Value).ToString(Sheet.Workbook.Set.Culture) : c.Value.ToString();

        /// <summary>The first cell after 'after', row by row and wrapping round, whose shown text is what (LookAt.Whole).</summary>
        public IRange Find(object what, IRange after, FindLookIn lookIn, LookAt lookAt, SearchOrder searchOrder, SearchDirection searchDirection, bool matchCase)
        {
            var text = what?.ToString() ?? "";
            var cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            long start = after == null ? -1 : Worksheet.Key(after.Row, after.Column);
            var hits = Sheet.Cells_.Where(kv => In(Worksheet.RowOf(kv.Key), Worksheet.ColOf(kv.Key)))
                .Where(kv => string.Equals(Text(kv.Value), text, cmp))
                .Select(kv => kv.Key).OrderBy(k => k).ToList();
            if (hits.Count == 0) return null;
            long key = hits.FirstOrDefault(k => k > start);
            if (key <= start) key = hits[0];
            return new Range(Sheet, Worksheet.RowOf(key), Worksheet.ColOf(key), Worksheet.RowOf(key), Worksheet.ColOf(key));
        }

        /// <summary>The cells one by one; of a Rows range each row, of a Columns range each column.</summary>
        public IEnumerator GetEnumerator()
        {
            if (_kind == Kind.Rows) return Enumerable.Range(0, R2 - R1 + 1).Select(i => this[i, 0]).GetEnumerator();
            if (_kind == Kind.Columns) return Enumerable.Range(0, C2 - C1 + 1).Select(i => this[0, i]).GetEnumerator();
            return Addresses().Select(a => (IRange)new Range(Sheet, a.Key, a.Value, a.Key, a.Value)).GetEnumerator();
        }
    }
}
