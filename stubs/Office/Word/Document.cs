// Stand-in for Microsoft Office Word (Document, Range, Bookmarks, Fields, Tables): a document is one run of
// characters, as the word processor counts positions. Marks inside it: '\r' ends a paragraph; a table row
// is '\u001D' + cells + '\u001E', each cell's text ending in '\a'; a field is '\u0013' code '\u0014' result
// '\u0015'. The text always ends with a paragraph mark that cannot be deleted. Ranges and bookmarks keep
// their place while text before them changes; a bookmark whose whole text is replaced goes away.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    public class Document
    {
        internal const char CellMark = '\a', RowStart = '\u001D', RowEnd = '\u001E', FieldBegin = '\u0013', FieldSeparator = '\u0014', FieldEnd = '\u0015';
        internal readonly ApplicationClass app;
        internal readonly StringBuilder text = new StringBuilder("\r");
        internal readonly List<WeakReference<Range>> live = new List<WeakReference<Range>>();
        internal readonly Dictionary<string, Range> bookmarks = new Dictionary<string, Range>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<TableData> tables = new List<TableData>();
        internal readonly Selection selection;
        readonly Window window = new Window();
        internal string fullName;

        internal Document(ApplicationClass app, string fullName)
        {
            this.app = app;
            this.fullName = fullName;
            selection = new Selection(this);
        }

        internal int Length { get { return text.Length; } }

        /// <summary>Replaces the text from start to end (never the last paragraph mark) and moves every range; returns where the new text begins.</summary>
        internal int Replace(int start, int end, string newText)
        {
            start = Math.Max(0, Math.Min(start, Length - 1));
            end = Math.Max(start, Math.Min(end, Length - 1));
            if (end > start)
                foreach (var bm in bookmarks.Where(b => b.Value.end > b.Value.start && b.Value.start >= start && b.Value.end <= end).ToList())
                    bookmarks.Remove(bm.Key);
            text.Remove(start, end - start).Insert(start, newText);
            live.RemoveAll(w => { Range r; if (!w.TryGetTarget(out r)) return true; r.Adjust(start, end, newText.Length); return false; });
            return start;
        }

        public Application Application { get { return app; } }
        public bool SpellingChecked { get; set; }
        public bool GrammarChecked { get; set; }
        public Window ActiveWindow { get { return window; } }
        public Range Content { get { return new Range(this, 0, Length); } }
        public Bookmarks Bookmarks { get { return new Bookmarks(this); } }
        public Tables Tables { get { return new Tables(this); } }
        public Fields Fields { get { return new Fields(this); } }

        public Range Range(ref object Start, ref object End)
        {
            int s = Convert.ToInt32(Start), e = Convert.ToInt32(End);
            if (s < 0 || e > Length || s > e) throw Err.Fail("The range lies outside the document");
            return new Range(this, s, e);
        }

        public void Activate() { app.active = this; }
        public void PrintPreview() { window.View.Type = WdViewType.wdPrintPreview; }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter)
        {
            string path = System.IO.Path.GetFullPath(Convert.ToString(FileName));
            DocxFile.Save(this, path);
            fullName = path;
        }
    }

    public class Range
    {
        internal readonly Document doc;
        internal int start, end;

        internal Range(Document doc, int start, int end)
        {
            this.doc = doc;
            Set(start, end);
            doc.live.Add(new WeakReference<Range>(this));
        }

        internal void Set(int s, int e)
        {
            start = Math.Max(0, Math.Min(s, doc.Length));
            end = Math.Max(start, Math.Min(e, doc.Length));
        }

        /// <summary>Text put in at a range's edge stays outside it; a range inside replaced text shrinks to where it was.</summary>
        internal void Adjust(int s, int e, int len)
        {
            int delta = len - (e - s);
            int Map(int p, bool isStart)
            {
                if (p < s) return p;
                if (p > e) return p + delta;
                if (s == e) return isStart ? p + len : p;
                if (p == s) return p;
                if (p == e) return p + delta;
                return isStart ? s + len : s;
            }
            int ns = Map(start, true), ne = Map(end, false);
            if (ns > ne) ns = ne;
            start = ns; end = ne;
        }

        public int Start { get { return start; } }
        public int End { get { return end; } }

        /// <summary>Setting the text keeps the cell and row marks at the range's end; the range then covers the new text.</summary>
        public string Text
        {
            get { return doc.text.ToString(start, end - start); }
            set
            {
                int e = end;
                while (e > start && (doc.text[e - 1] == Document.CellMark || doc.text[e - 1] == Document.RowEnd || doc.text[e - 1] == Document.RowStart)) e--;
                string t = value ?? "";
                int at = doc.Replace(start, e, t);
                Set(at, at + t.Length);
            }
        }

        public int MoveEnd(ref object Unit, ref object Count)
        {
            int old = end;
            end = Math.Max(start, Math.Min(doc.Length, end + Convert.ToInt32(Count)));
            return end - old;
        }

        /// <summary>Collapses the range to its end.</summary>
        public void Collapse(ref object Direction) { start = end; }

        /// <summary>Adds a paragraph mark at the range's end; the range grows to take it in.</summary>
        public void InsertParagraphAfter()
        {
            int at = doc.Replace(end, end, "\r");
            Set(Math.Min(start, at), at + 1);
        }

        public void Select()
        {
            doc.app.active = doc;
            doc.selection.range.Set(start, end);
        }

        /// <summary>Puts a REF field to a bookmark in place of the range; its result is the bookmark's text.</summary>
        public void InsertCrossReference(ref object ReferenceType, WdReferenceKind ReferenceKind, ref object ReferenceItem,
            ref object InsertAsHyperlink, ref object IncludePosition)
        {
            string name = Convert.ToString(ReferenceItem);
            Range bm;
            if (!doc.bookmarks.TryGetValue(name, out bm)) throw Err.Fail("Bookmark not found: " + name);
            bool link = InsertAsHyperlink is bool && (bool)InsertAsHyperlink;
            string field = Document.FieldBegin + " REF " + name + (link ? " \\h " : " ") + Document.FieldSeparator + Field.Plain(bm.Text) + Document.FieldEnd;
            int at = doc.Replace(start, end, field);
            Set(at, at + field.Length);
        }
    }

    public class Bookmark
    {
        readonly Document doc;
        readonly string name;
        internal Bookmark(Document doc, string name) { this.doc = doc; this.name = name; }
        public string Name { get { return name; } }
        /// <summary>The text the bookmark now marks (looked up by its name).</summary>
        public Range Range
        {
            get
            {
                Range r;
                if (!doc.bookmarks.TryGetValue(name, out r)) throw Err.Fail("The bookmark has been deleted: " + name);
                return new Range(doc, r.start, r.end);
            }
        }
    }

    public class Bookmarks : IEnumerable
    {
        static readonly Regex ValidName = new Regex(@"^[A-Za-z][A-Za-z0-9_]{0,39}$");
        readonly Document doc;
        internal Bookmarks(Document doc) { this.doc = doc; }

        IEnumerable<Bookmark> Items { get { return doc.bookmarks.OrderBy(b => b.Value.start).ThenBy(b => b.Key).Select(b => new Bookmark(doc, b.Key)).ToList(); } }
        public bool Exists(string Name) { return Name != null && doc.bookmarks.ContainsKey(Name); }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }

        public Bookmark Item(ref object Index)
        {
            string name = (string)Index;
            return Exists(name) ? new Bookmark(doc, doc.bookmarks.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase))) : throw Err.Fail("The requested member of the collection does not exist");
        }

        /// <summary>Marks the range with the name (moving a bookmark of that name); a bookmark never takes in the document's last paragraph mark.</summary>
        public Bookmark Add(string Name, ref object Range)
        {
            if (Name == null || !ValidName.IsMatch(Name)) throw Err.Fail("Bad bookmark name: " + Name);
            Range r = (Range)Range;
            int e = Math.Min(r.end, doc.Length - 1);
            doc.bookmarks.Remove(Name);
            doc.bookmarks[Name] = new Range(doc, Math.Min(r.start, e), e);
            return new Bookmark(doc, Name);
        }
    }

    public class Field
    {
        readonly Document doc;
        readonly Range anchor;
        internal Field(Document doc, int begin) { this.doc = doc; anchor = new Range(doc, begin, begin + 1); }

        internal static string Plain(string s) { return new string(s.Where(c => c != '\r' && c != Document.CellMark && c != Document.RowStart && c != Document.RowEnd && c != Document.FieldBegin && c != Document.FieldSeparator && c != Document.FieldEnd).ToArray()); }

        void Find(out int sep, out int end)
        {
            if (anchor.end == anchor.start || doc.text[anchor.start] != Document.FieldBegin) throw Err.Fail("The field has been deleted");
            string t = doc.text.ToString();
            end = t.IndexOf(Document.FieldEnd, anchor.start);
            sep = t.IndexOf(Document.FieldSeparator, anchor.start);
            if (end < 0) throw Err.Fail("The field has no end");
            if (sep < 0 || sep > end) sep = end;
        }

        public Range Code { get { int sep, end; Find(out sep, out end); return new Range(doc, anchor.start + 1, sep); } }
        public Range Result { get { int sep, end; Find(out sep, out end); return new Range(doc, Math.Min(sep + 1, end), end); } }
        public WdFieldType Type
        {
            get
            {
                string word = Code.Text.Trim().Split(' ')[0].ToUpperInvariant();
                return word == "REF" ? WdFieldType.wdFieldRef : WdFieldType.wdFieldEmpty;
            }
        }

        public void Select()
        {
            int sep, end; Find(out sep, out end);
            doc.app.active = doc;
            doc.selection.range.Set(anchor.start, end + 1);
        }

        /// <summary>A REF field's result becomes its bookmark's text again; false when the bookmark is gone or the field is of another kind.</summary>
        public bool Update()
        {
            Match m = Regex.Match(Code.Text, @"^\s*REF\s+(\S+)", RegexOptions.IgnoreCase);
            Range bm;
            if (!m.Success || !doc.bookmarks.TryGetValue(m.Groups[1].Value, out bm)) return false;
            Result.Text = Plain(bm.Text);
            return true;
        }
    }

    public class Fields : IEnumerable
    {
        readonly Document doc;
        internal Fields(Document doc) { this.doc = doc; }
        List<Field> Items
        {
            get
            {
                var list = new List<Field>();
                for (int i = 0; i < doc.Length; i++) if (doc.text[i] == Document.FieldBegin) list.Add(new Field(doc, i));
                return list;
            }
        }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    internal class TableData
    {
        internal Range anchor;
        internal WdLineStyle inside, outside;
        internal bool autoFit;
        internal bool Alive { get { return anchor.end > anchor.start && anchor.doc.text[anchor.start] == Document.RowStart; } }
    }

    public class Tables : IEnumerable
    {
        readonly Document doc;
        internal Tables(Document doc) { this.doc = doc; }
        List<Table> Items
        {
            get
            {
                doc.tables.RemoveAll(t => !t.Alive || (t.anchor.start > 0 && doc.text[t.anchor.start - 1] == Document.RowEnd));
                return doc.tables.OrderBy(t => t.anchor.start).Select(t => new Table(doc, t)).ToList();
            }
        }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }

        /// <summary>A new empty table in place of the range, starting a paragraph of its own.</summary>
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            if (NumRows < 1 || NumColumns < 1 || NumColumns > 63) throw Err.Fail("A table needs 1 to 63 columns and at least one row");
            int at = doc.Replace(Range.start, Range.end, "");
            string prefix = at > 0 && doc.text[at - 1] != '\r' && doc.text[at - 1] != Document.RowEnd ? "\r" : "";
            string row = Document.RowStart + new string(Document.CellMark, NumColumns) + Document.RowEnd;
            doc.Replace(at, at, prefix + string.Concat(Enumerable.Repeat(row, NumRows)));
            int begin = at + prefix.Length;
            var data = new TableData { anchor = new Range(doc, begin, begin + 1) };
            doc.tables.Add(data);
            return new Table(doc, data);
        }
    }

    public class Table
    {
        readonly Document doc;
        readonly TableData data;
        internal Table(Document doc, TableData data) { this.doc = doc; this.data = data; }

        /// <summary>Each row as the (start, cell mark) of its cells; end is where the table stops.</summary>
        internal List<List<int[]>> Scan(out int end)
        {
            if (!data.Alive) throw Err.Fail("The table has been deleted");
            var rows = new List<List<int[]>>();
            int p = data.anchor.start;
            while (p < doc.Length && doc.text[p] == Document.RowStart)
            {
                var cells = new List<int[]>();
                p++;
                while (p < doc.Length && doc.text[p] != Document.RowEnd)
                {
                    int s = p;
                    while (p < doc.Length && doc.text[p] != Document.CellMark) p++;
                    cells.Add(new[] { s, p });
                    p++;
                }
                rows.Add(cells);
                p++;
            }
            end = p;
            return rows;
        }

        public Rows Rows { get { return new Rows(this, doc); } }
        public Columns Columns { get { int end; return new Columns(Scan(out end)[0].Count); } }
        public Range Range { get { int end; Scan(out end); return new Range(doc, data.anchor.start, end); } }
        public Borders Borders { get { return new Borders(data); } }
        public bool AllowAutoFit { set { data.autoFit = value; } }

        public Cell Cell(int Row, int Column)
        {
            int end;
            var rows = Scan(out end);
            if (Row < 1 || Row > rows.Count || Column < 1 || Column > rows[Row - 1].Count) throw Err.Fail("The requested member of the collection does not exist");
            int[] c = rows[Row - 1][Column - 1];
            return new Cell(new Range(doc, c[0], c[1] + 1));
        }
    }

    public class Rows
    {
        readonly Table table;
        readonly Document doc;
        internal Rows(Table table, Document doc) { this.table = table; this.doc = doc; }
        public int Count { get { int end; return table.Scan(out end).Count; } }

        /// <summary>Appends an empty row with as many cells as the last row.</summary>
        public void Add()
        {
            int end;
            var rows = table.Scan(out end);
            doc.Replace(end, end, Document.RowStart + new string(Document.CellMark, rows[rows.Count - 1].Count) + Document.RowEnd);
        }
    }

    public class Columns
    {
        readonly int count;
        internal Columns(int count) { this.count = count; }
        public int Count { get { return count; } }
    }

    public class Cell
    {
        readonly Range range;
        internal Cell(Range range) { this.range = range; }
        /// <summary>The cell's text with its end-of-cell mark.</summary>
        public Range Range { get { return range; } }
    }

    public class Borders
    {
        readonly TableData data;
        internal Borders(TableData data) { this.data = data; }
        public WdLineStyle InsideLineStyle { set { data.inside = value; } }
        public WdLineStyle OutsideLineStyle { set { data.outside = value; } }
    }
}
