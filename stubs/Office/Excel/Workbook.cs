// Stand-in for Microsoft Office Excel (Workbook, Sheets, Names, Name): plain in-memory state; Save and
// SaveAs write .xlsx through ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        internal readonly Application app;
        internal readonly List<Worksheet> sheets = new List<Worksheet>();
        internal readonly List<DefinedName> names = new List<DefinedName>();
        internal readonly Window window;
        internal Worksheet active;
        internal string fullName, name;
        internal bool readOnly, closed;
        int sheetCounter;

        internal Workbook(Application app, string name)
        {
            this.app = app;
            this.name = name;
            fullName = name;
            window = new Window(this);
        }

        internal void CheckOpen() { if (closed) throw Err.Fail("The workbook has been closed"); }
        internal string NextSheetName()
        {
            string n;
            do { n = "Sheet" + (++sheetCounter); } while (sheets.Any(s => string.Equals(s.name, n, StringComparison.OrdinalIgnoreCase)));
            return n;
        }

        public Application Application { get { CheckOpen(); return app; } }
        public string FullName { get { CheckOpen(); return fullName; } }
        public bool ReadOnly { get { CheckOpen(); return readOnly; } }
        public Sheets Sheets { get { CheckOpen(); return new Sheets(this); } }
        public Sheets Worksheets { get { return Sheets; } }
        public Names Names { get { CheckOpen(); return new Names(this, null); } }
        public Windows Windows { get { CheckOpen(); return new Windows(new[] { window }); } }
        public object ActiveSheet { get { CheckOpen(); return active; } }

        public void Save()
        {
            CheckOpen();
            if (readOnly) throw Err.Fail("The workbook is read-only");
            if (!System.IO.Path.IsPathRooted(fullName)) throw Err.Fail("The workbook has never been saved; use SaveAs");
            XlsxFile.Save(this, fullName);
        }

        /// <summary>Writes the workbook as .xlsx under the new name, which it then carries; an existing file is replaced.</summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout)
        {
            CheckOpen();
            string path = System.IO.Path.GetFullPath(Convert.ToString(Filename));
            XlsxFile.Save(this, path);
            fullName = path;
            name = System.IO.Path.GetFileName(path);
            readOnly = false;
        }

        /// <summary>Closes the workbook without saving.</summary>
        public void Close(object SaveChanges, object Filename = null, object RouteWorkbook = null)
        {
            closed = true;
            app.books.Remove(this);
            if (app.clipboard != null && app.clipboard.ws.wb == this) app.clipboard = null;
        }
    }

    public class Sheets : IEnumerable
    {
        readonly Workbook wb;
        internal Sheets(Workbook wb) { this.wb = wb; }

        public int Count { get { return wb.sheets.Count; } }
        public object this[object Index] { get { return Err.Item(wb.sheets, Index, s => s.name); } }

        /// <summary>Adds a new sheet before the active sheet; it becomes active and is returned.</summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            Worksheet ws = new Worksheet(wb, wb.NextSheetName());
            wb.sheets.Insert(Math.Max(0, wb.sheets.IndexOf(wb.active)), ws);
            return wb.active = ws;
        }

        public IEnumerator GetEnumerator() { return wb.sheets.ToList().GetEnumerator(); }
    }

    /// <summary>Defined names. The workbook's collection holds every name, a sheet's only the names local to it.</summary>
    public class Names : IEnumerable
    {
        readonly Workbook wb;
        readonly Worksheet scope;
        internal Names(Workbook wb, Worksheet scope) { this.wb = wb; this.scope = scope; }

        public IEnumerator GetEnumerator() { return wb.names.Where(n => scope == null || n.scope == scope).ToList().GetEnumerator(); }

        static readonly Regex ValidName = new Regex(@"^[A-Za-z_\\][A-Za-z0-9_.\\]*$");

        /// <summary>Defines (or moves) a name; "Sheet!name" makes it local to that sheet.</summary>
        internal static DefinedName Define(Workbook wb, string text, Worksheet ws, int r1, int c1, int r2, int c2)
        {
            Worksheet scope = null;
            int bang = text.LastIndexOf('!');
            if (bang >= 0)
            {
                string sheetName = text.Substring(0, bang).Trim('\'');
                scope = wb.sheets.FirstOrDefault(s => string.Equals(s.name, sheetName, StringComparison.OrdinalIgnoreCase)) ?? throw Err.Fail("Sheet not found: " + sheetName);
                text = text.Substring(bang + 1);
            }
            if (text.Length > 255 || !ValidName.IsMatch(text) || Address.TryParse(text, out _, out _, out _, out _, out _) || Regex.IsMatch(text, @"^[RrCc]\d*$"))
                throw Err.Fail("The name is not valid: " + text);
            DefinedName name = wb.names.FirstOrDefault(n => n.scope == scope && string.Equals(n.local, text, StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                name = new DefinedName(wb, scope, text);
                wb.names.Add(name);
            }
            name.Set(ws, r1, c1, r2, c2);
            return name;
        }
    }

    public interface Name
    {
        string Name { get; }
        object RefersTo { set; }
        Range RefersToRange { get; }
        void Delete();
    }

    internal class DefinedName : Name
    {
        internal readonly Workbook wb;
        internal readonly Worksheet scope;
        internal readonly string local;
        internal Worksheet ws;
        internal int r1, c1, r2, c2;

        internal DefinedName(Workbook wb, Worksheet scope, string local) { this.wb = wb; this.scope = scope; this.local = local; }
        internal void Set(Worksheet ws, int r1, int c1, int r2, int c2) { this.ws = ws; this.r1 = r1; this.c1 = c1; this.r2 = r2; this.c2 = c2; }

        public string Name { get { return scope == null ? local : Address.SheetPrefix(scope.name) + local; } }

        /// <summary>Moves the name to the given range.</summary>
        public object RefersTo { set { Range r = (Range)value; Set(r.ws, r.r1, r.c1, r.r2, r.c2); } }

        public Range RefersToRange
        {
            get
            {
                if (ws == null || !wb.names.Contains(this)) throw Err.Fail("The name does not refer to a range");
                return new Range(ws, r1, c1, r2, c2);
            }
        }

        public void Delete() { wb.names.Remove(this); }
    }
}
