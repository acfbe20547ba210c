// Stand-in for Microsoft Office Word (Application, Documents, Selection, options, enums): a plain in-memory
// word processor with only the members melrorio.Office calls. No process, no COM; .docx files are read and
// written through DocumentFormat.OpenXml (see DocxFile.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public enum WdReferenceType { wdRefTypeBookmark = 2 }
    public enum WdReferenceKind { wdContentText = -1 }
    public enum WdLineStyle { wdLineStyleNone = 0, wdLineStyleSingle = 1 }
    public enum WdUnits { wdCharacter = 1 }
    public enum WdCollapseDirection { wdCollapseEnd = 0 }
    public enum WdViewType { wdNormalView = 1, wdPrintView = 3, wdPrintPreview = 4 }
    public enum WdFieldType { wdFieldEmpty = -1, wdFieldRef = 3 }

    internal static class Err
    {
        internal static COMException Fail(string message) { return new COMException(message, unchecked((int)0x800A16E2)); }
    }

    public interface Application
    {
        Application Application { get; }
        Selection Selection { get; }
        Options Options { get; }
        bool CheckLanguage { get; set; }
        AutoCorrect AutoCorrect { get; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class ApplicationClass : Application
    {
        internal readonly List<Document> docs = new List<Document>();
        internal Document active;
        internal bool quit;
        readonly Options options = new Options();
        readonly AutoCorrect autoCorrect = new AutoCorrect();
        readonly Template normal = new Template();

        internal void CheckRunning() { if (quit) throw Err.Fail("The application has quit"); }

        public Application Application { get { return this; } }
        public Documents Documents { get { CheckRunning(); return new Documents(this); } }
        public Selection Selection { get { CheckRunning(); return docs.Contains(active) ? active.selection : throw Err.Fail("No document is open"); } }
        public bool Visible { get; set; }
        public Options Options { get { return options; } }
        public bool CheckLanguage { get; set; }
        public AutoCorrect AutoCorrect { get { return autoCorrect; } }
        public Template NormalTemplate { get { return normal; } }

        /// <summary>Closes every document; changes are dropped.</summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            CheckRunning();
            docs.Clear();
            quit = true;
        }
    }

    public class Documents
    {
        readonly ApplicationClass app;
        internal Documents(ApplicationClass app) { this.app = app; }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible)
        {
            app.CheckRunning();
            string path = System.IO.Path.GetFullPath(Convert.ToString(FileName));
            if (!System.IO.File.Exists(path)) throw Err.Fail("File not found: " + path);
            Document doc = app.docs.FirstOrDefault(d => string.Equals(d.fullName, path, StringComparison.OrdinalIgnoreCase));
            if (doc != null) return doc;
            doc = new Document(app, path);
            DocxFile.Load(doc, path);
            app.docs.Add(doc);
            app.active = doc;
            return doc;
        }
    }

    public class Options
    {
        public bool AllowFastSave { get; set; }
        public bool Pagination { get; set; }
    }

    public class AutoCorrect
    {
        public bool CorrectCapsLock { get; set; }
        public bool CorrectDays { get; set; }
        public bool CorrectHangulAndAlphabet { get; set; }
        public bool CorrectInitialCaps { get; set; }
        public bool CorrectKeyboardSetting { get; set; }
        public bool CorrectSentenceCaps { get; set; }
    }

    public class Template
    {
        public bool Saved { get; set; }
    }

    public class Window
    {
        readonly View view = new View();
        public View View { get { return view; } }
    }

    public class View
    {
        public WdViewType Type { get; set; }
    }

    /// <summary>The insertion point or selected text of a document.</summary>
    public class Selection
    {
        readonly Document doc;
        internal readonly Range range;
        internal Selection(Document doc) { this.doc = doc; range = new Range(doc, 0, 0); }

        public void SetRange(int Start, int End) { range.Set(Start, End); }

        /// <summary>Types text in place of the selection (the document's last paragraph mark stays); the selection then sits after the text.</summary>
        public void TypeText(string Text)
        {
            int at = doc.Replace(range.start, range.end, Text);
            range.Set(at + Text.Length, at + Text.Length);
        }
        public void TypeParagraph() { TypeText("\r"); }

        /// <summary>The stand-in keeps no character formatting, so there is no format to copy or paste.</summary>
        public void CopyFormat() { }
        public void PasteFormat() { }
    }
}
