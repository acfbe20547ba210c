// Stand-in for SpreadsheetGear (workbooks and sheets): plain in-memory workbooks of worksheets; a worksheet keeps
// its cells (value, number format, font, fill, list validation), column widths, frozen panes, autofilter and
// selection. Opening and saving .xlsx files hands on to ClosedXML (XlsxFile.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace SpreadsheetGear
{
    public enum FileFormat { OpenXMLWorkbook, Excel8 }

    public static class Factory
    {
        public static IWorkbookSet GetWorkbookSet() => new WorkbookSet(CultureInfo.CurrentCulture);
        public static IWorkbookSet GetWorkbookSet(CultureInfo culture) => new WorkbookSet(culture);
        public static IWorkbook GetWorkbook(string fileName) => GetWorkbookSet().Workbooks.Open(fileName);
    }

    public interface IWorkbookSet
    {
        IWorkbooks Workbooks { get; }
        void GetLock();
        void ReleaseLock();
    }

    public interface IWorkbooks
    {
        IWorkbook Add();
        IWorkbook Open(string fileName);
    }

    public interface IWorkbook
    {
        IWorkbookSet WorkbookSet { get; }
        ISheets Sheets { get; }
        IWorksheets Worksheets { get; }
        IWorksheet ActiveWorksheet { get; }
        void SaveAs(string fileName, FileFormat fileFormat);
    }

    public interface ISheets : IEnumerable
    {
        int Count { get; }
        ISheet this[int index] { get; }
    }

    public interface IWorksheets : IEnumerable
    {
        int Count { get; }
        IWorksheet this[int index] { get; }
        IWorksheet Add();
    }

    public interface ISheet
    {
        string Name { get; set; }
        void Select();
        void MoveBefore(ISheet sheet);
    }

    public interface IWorksheet : ISheet
    {
        IRange Cells { get; }
        IRange Range { get; }
        IRange UsedRange { get; }
        IWorksheetWindowInfo WindowInfo { get; }
    }

    public interface IWorksheetWindowInfo
    {
        int SplitColumns { get; set; }
        int SplitRows { get; set; }
        bool FreezePanes { get; set; }
    }

    /// <summary>A set of workbooks sharing one culture (numbers typed as text are read in it) and one lock.</summary>
    class WorkbookSet : IWorkbookSet, IWorkbooks
    {
        internal readonly CultureInfo Culture;
        internal WorkbookSet(CultureInfo culture) { Culture = culture; }
        public IWorkbooks Workbooks => this;
        public void GetLock() => Monitor.Enter(this);
        public void ReleaseLock() => Monitor.Exit(this);

        /// <summary>A new workbook holds one empty sheet, Sheet1.</summary>
        public IWorkbook Add()
        {
            var wb = new Workbook(this);
            wb.Worksheets.Add();
            return wb;
        }

        public IWorkbook Open(string fileName)
        {
            var wb = new Workbook(this);
            XlsxFile.Load(wb, fileName);
            if (wb.List.Count == 0) wb.Worksheets.Add();
            return wb;
        }
    }

    class Workbook : IWorkbook, ISheets, IWorksheets
    {
        internal readonly WorkbookSet Set;
        internal readonly List<Worksheet> List = new List<Worksheet>();
        internal Worksheet Active;
        internal Workbook(WorkbookSet set) { Set = set; }

        public IWorkbookSet WorkbookSet => Set;
        public ISheets Sheets => this;
        public IWorksheets Worksheets => this;
        public IWorksheet ActiveWorksheet => Active;
        public int Count => List.Count;
        ISheet ISheets.this[int index] => List[index];
        public IWorksheet this[int index] => List[index];
        public IEnumerator GetEnumerator() => List.ToList().GetEnumerator();

        /// <summary>Adds a sheet at the end, named SheetN with the first number no sheet has.</summary>
        public IWorksheet Add()
        {
            int n = 1;
            while (List.Any(s => string.Equals(s.Name, "Sheet" + n, StringComparison.OrdinalIgnoreCase))) n++;
            var ws = new Worksheet(this, "Sheet" + n);
            List.Add(ws);
            if (Active == null) Active = ws;
            return ws;
        }

        public void SaveAs(string fileName, FileFormat fileFormat)
        {
            if (fileFormat != FileFormat.OpenXMLWorkbook)
                throw new NotSupportedException("The SpreadsheetGear stand-in writes .xlsx (OpenXMLWorkbook) only.");
            XlsxFile.Save(this, fileName);
        }
    }

    /// <summary>What one cell holds; a cell without a value or format is not stored.</summary>
    class Cell
    {
        internal object Value;
        internal string NumberFormat;
        internal Color? FontColor, Fill;
        internal bool Bold;
        internal Validation Validation;
        internal Cell Clone() { var c = (Cell)MemberwiseClone(); c.Validation = Validation?.Clone(); return c; }
    }

    class Worksheet : IWorksheet, IWorksheetWindowInfo
    {
        internal const int MaxRows = 1048576, MaxColumns = 16384;
        internal readonly Workbook Workbook;
        internal readonly Dictionary<long, Cell> Cells_ = new Dictionary<long, Cell>();
        internal readonly Dictionary<int, double> Widths = new Dictionary<int, double>();
        internal Range AutoFilter, Selection;
        string _name;

        internal Worksheet(Workbook wb, string name) { Workbook = wb; _name = name; Selection = new Range(this, 0, 0, 0, 0); }

        internal static long Key(int row, int col) => ((long)row << 16) | (uint)col;
        internal static int RowOf(long key) => (int)(key >> 16);
        internal static int ColOf(long key) => (int)(key & 0xFFFF);

        internal Cell Get(int row, int col, bool create)
        {
            Cell c;
            if (!Cells_.TryGetValue(Key(row, col), out c) && create) Cells_[Key(row, col)] = c = new Cell();
            return c;
        }

        public string Name { get { return _name; } set { _name = value; } }
        public IRange Cells => new Range(this, 0, 0, MaxRows - 1, MaxColumns - 1);
        public IRange Range => Cells;
        public IWorksheetWindowInfo WindowInfo => this;
        public int SplitColumns { get; set; }
        public int SplitRows { get; set; }
        public bool FreezePanes { get; set; }

        /// <summary>From the first to the last row and column holding a value or a format; A1 on an empty sheet.</summary>
        public IRange UsedRange
        {
            get
            {
                if (Cells_.Count == 0) return new Range(this, 0, 0, 0, 0);
                return new Range(this, Cells_.Keys.Min(RowOf), Cells_.Keys.Min(ColOf), Cells_.Keys.Max(RowOf), Cells_.Keys.Max(ColOf));
            }
        }

        public void Select() => Workbook.Active = this;

        public void MoveBefore(ISheet sheet)
        {
            if (sheet == this) return;
            Workbook.List.Remove(this);
            Workbook.List.Insert(Workbook.List.IndexOf((Worksheet)sheet), this);
        }

        /// <summary>Moves the cells of columns from col on by count columns (right when positive); cells moved before col are dropped.</summary>
        internal void ShiftColumns(int col, int count)
        {
            var moved = Cells_.Where(kv => ColOf(kv.Key) >= col || (count < 0 && ColOf(kv.Key) >= col + count)).ToList();
            foreach (var kv in moved) Cells_.Remove(kv.Key);
            foreach (var kv in moved)
                if (ColOf(kv.Key) >= col) Cells_[Key(RowOf(kv.Key), ColOf(kv.Key) + count)] = kv.Value;
            var widths = Widths.Where(kv => kv.Key >= col || (count < 0 && kv.Key >= col + count)).ToList();
            foreach (var kv in widths) Widths.Remove(kv.Key);
            foreach (var kv in widths)
                if (kv.Key >= col) Widths[kv.Key + count] = kv.Value;
        }
    }

    /// <summary>A colour, as ARGB.</summary>
    public struct Color
    {
        internal readonly int Argb;
        internal Color(int argb) { Argb = argb; }
        internal Color(System.Drawing.Color c) { Argb = c.ToArgb(); }
        internal System.Drawing.Color ToColor() => System.Drawing.Color.FromArgb(Argb);
        internal bool IsTransparent => (Argb >> 24) == 0;
    }

    public static class Colors
    {
        public static readonly Color Green = new Color(System.Drawing.Color.Green);
        public static readonly Color GreenYellow = new Color(System.Drawing.Color.GreenYellow);
        public static readonly Color LightGray = new Color(System.Drawing.Color.LightGray);
        public static readonly Color Plum = new Color(System.Drawing.Color.Plum);
        public static readonly Color Red = new Color(System.Drawing.Color.Red);
        public static readonly Color Transparent = new Color(0);
        public static readonly Color White = new Color(System.Drawing.Color.White);
        public static readonly Color YellowGreen = new Color(System.Drawing.Color.YellowGreen);
    }
}
