// Stand-in for Microsoft Office Excel (Application, Workbooks, Windows): a plain in-memory spreadsheet
// program with only the members melrorio.Office calls. No process, no COM: one Application object holds
// its open workbooks; .xlsx files are read and written through ClosedXML (see XlsxFile.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    internal static class Err
    {
        // The HRESULT the spreadsheet program answers for a call it cannot carry out.
        internal static COMException Fail(string message) { return new COMException(message, unchecked((int)0x800A03EC)); }
        internal static bool IsMissing(object o) { return o == null || o == Type.Missing || o is System.Reflection.Missing; }

        /// <summary>A collection member by its name (case-insensitive) or by its 1-based index.</summary>
        internal static T Item<T>(List<T> list, object Index, Func<T, string> name)
        {
            if (Index is string) return list.FirstOrDefault(x => string.Equals(name(x), (string)Index, StringComparison.OrdinalIgnoreCase)) ?? throw Fail("Not found: " + Index);
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > list.Count) throw Fail("Index out of range");
            return list[i - 1];
        }
    }

    public class Application
    {
        internal readonly List<Workbook> books = new List<Workbook>();
        internal Range clipboard;
        internal int bookCounter;

        public Workbooks Workbooks { get { return new Workbooks(this); } }
        public Windows Windows { get { return new Windows(books.Select(b => b.window)); } }
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public string Version { get { return "16.0"; } }
        public int Build { get { return typeof(Application).Assembly.GetName().Version.Build; } }
        public string OperatingSystem { get { return Environment.OSVersion.ToString(); } }

        public Range get_Range(object Cell1, object Cell2)
        {
            Range r = Cell1 as Range;
            if (r == null) throw Err.Fail("Range needs a cell of a worksheet");
            return r.Worksheet.get_Range(Cell1, Cell2);
        }

        /// <summary>Closes every workbook without saving.</summary>
        public void Quit()
        {
            foreach (Workbook wb in books.ToArray()) wb.Close(false);
        }
    }

    public class Workbooks
    {
        readonly Application app;
        internal Workbooks(Application app) { this.app = app; }

        public int Count { get { return app.books.Count; } }
        public Workbook this[object Index] { get { return Err.Item(app.books, Index, b => b.name); } }

        /// <summary>A new workbook: blank for an empty template, else an unsaved copy of the template file.</summary>
        public Workbook Add(object Template)
        {
            string file = Template as string;
            app.bookCounter++;
            Workbook wb = new Workbook(app, "Book" + app.bookCounter);
            if (!string.IsNullOrEmpty(file))
            {
                if (!System.IO.File.Exists(file)) throw Err.Fail("File not found: " + file);
                XlsxFile.Load(wb, file);
            }
            return Opened(wb);
        }

        Workbook Opened(Workbook wb)
        {
            if (wb.sheets.Count == 0) wb.sheets.Add(new Worksheet(wb, wb.NextSheetName()));
            if (wb.active == null) wb.active = wb.sheets[0];
            app.books.Add(wb);
            return wb;
        }

        /// <summary>Opens the file (or gives the workbook already open from it); a file marked read-only opens read-only.</summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru)
        {
            string path = System.IO.Path.GetFullPath(Filename);
            if (!System.IO.File.Exists(path)) throw Err.Fail("File not found: " + Filename);
            Workbook open = app.books.FirstOrDefault(b => string.Equals(b.fullName, path, StringComparison.OrdinalIgnoreCase));
            if (open != null) return open;
            Workbook wb = new Workbook(app, System.IO.Path.GetFileName(path));
            XlsxFile.Load(wb, path);
            wb.fullName = path;
            wb.readOnly = (System.IO.File.GetAttributes(path) & System.IO.FileAttributes.ReadOnly) != 0;
            return Opened(wb);
        }
    }

    public class Windows : IEnumerable
    {
        readonly List<Window> list;
        internal Windows(IEnumerable<Window> list) { this.list = list.ToList(); }
        public int Count { get { return list.Count; } }
        public Window this[object Index] { get { return list[Convert.ToInt32(Index) - 1]; } }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>The one window of a workbook: shows its active sheet and that sheet's selection.</summary>
    public class Window
    {
        readonly Workbook wb;
        internal Window(Workbook wb) { this.wb = wb; Visible = true; }
        public bool Visible { get; set; }
        public object ActiveSheet { get { return wb.ActiveSheet; } }
        public object Selection { get { Range s = (wb.ActiveSheet as Worksheet)?.selection; return s == null ? null : new Range(s.ws, s.r1, s.c1, s.r2, s.c2); } }
        public object Activate()
        {
            wb.CheckOpen();
            return true;
        }
    }
}
