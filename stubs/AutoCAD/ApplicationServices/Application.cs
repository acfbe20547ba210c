// Stand-in for AutoCAD's Autodesk.AutoCAD.ApplicationServices (not the real AutoCAD): the
// application with its documents and system variables. stubs/AutoCADHost drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        private static readonly Dictionary<string, object> s_vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "MENUNAME", "acad" }, { "ACADPREFIX", "" }, { "VIEWDIR", new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 1) },
            { "FILEDIA", 1 }, { "TRUSTEDPATHS", "" }
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        /// <summary>
        /// DWGTITLED and DWGPREFIX come from the active drawing; any other variable must have
        /// been set before. An unknown name throws.
        /// </summary>
        public static object GetSystemVariable(string name)
        {
            object v = TryGetSystemVariable(name);
            if (v == null) throw new ArgumentException("eInvalidInput: unknown system variable " + name);
            return v;
        }

        internal static object TryGetSystemVariable(string name)
        {
            Document doc = DocumentManager.MdiActiveDocument;
            string file = doc == null ? "" : doc.Database.Filename;
            switch ((name ?? "").ToUpperInvariant())
            {
                case "DWGTITLED": return (short)(doc != null && doc.Titled ? 1 : 0);
                case "DWGPREFIX": return doc == null ? "" : (doc.Titled ? Path.GetDirectoryName(file) + Path.DirectorySeparatorChar : Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar);
            }
            object v;
            return s_vars.TryGetValue(name ?? "", out v) ? v : null;
        }

        /// <summary>CANNOSCALE must name a scale of the drawing; other variables are kept as given.</summary>
        public static void SetSystemVariable(string name, object value)
        {
            Document doc = DocumentManager.MdiActiveDocument;
            if (string.Equals(name, "CANNOSCALE", StringComparison.OrdinalIgnoreCase) && doc != null
                && !doc.Database.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES").HasContext(value as string))
                throw new ArgumentException("eInvalidInput: no annotation scale " + value);
            s_vars[name] = value;
        }

        /// <summary>The screen is redrawn by the graphics system; nothing to draw here.</summary>
        public static void UpdateScreen() { }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get { return Core.Application.DocumentManager; } }
        public static object GetSystemVariable(string name) { return Core.Application.GetSystemVariable(name); }
        public static void UpdateScreen() { Core.Application.UpdateScreen(); }

        private static Interop.AcadApplication s_acadApplication;
        /// <summary>The automation (COM) application object.</summary>
        public static object AcadApplication { get { return s_acadApplication ?? (s_acadApplication = new Interop.AcadApplication()); } }

        /// <summary>Shows the form without waiting for it; the drawing stays usable.</summary>
        public static void ShowModelessDialog(System.Windows.Forms.Form form) { form.Show(); }
    }

    /// <summary>An open drawing: its database and its editor (command line).</summary>
    public class Document
    {
        private readonly string m_untitledName;

        internal Document(Database db, string untitledName)
        {
            Database = db; m_untitledName = untitledName;
            Editor = new Editor(this);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        /// <summary>The drawing's file, or DrawingN.dwg until it has one.</summary>
        public string Name { get { return Titled ? Database.Filename : m_untitledName; } }
        internal bool Titled { get { return !string.IsNullOrEmpty(Database.Filename); } }

        public DocumentLock LockDocument() { return new DocumentLock(); }
    }

    /// <summary>Held while a modeless window changes the drawing; one caller at a time here anyway.</summary>
    public class DocumentLock : IDisposable
    {
        internal DocumentLock() { }
        public void Dispose() { }
    }

    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> m_documents = new List<Document>();
        private Document m_active;

        /// <summary>The active drawing; it is also the working database.</summary>
        public Document MdiActiveDocument
        {
            get { return m_active; }
            set { m_active = value; HostApplicationServices.WorkingDatabase = value == null ? null : value.Database; }
        }

        /// <summary>Opens a drawing file (JSON drawing shape) and makes it active.</summary>
        public Document Open(string fileName)
        {
            var db = new Database(false, false);
            db.ReadDwgFile(fileName, FileOpenMode.OpenForReadAndAllShare, false, null);
            return AddDocument(new Document(db, db.Filename));
        }

        /// <summary>A new, untitled drawing made active.</summary>
        public Document Add(string templateFileName)
        {
            var db = new Database(true, false);
            if (!string.IsNullOrEmpty(templateFileName))
            {
                db.ReadDwgFile(templateFileName, FileOpenMode.OpenForReadAndAllShare, false, null);
                db.ForgetFilename();
            }
            return AddDocument(new Document(db, "Drawing" + (m_documents.Count + 1) + ".dwg"));
        }

        private Document AddDocument(Document doc)
        {
            m_documents.Add(doc);
            MdiActiveDocument = doc;
            return doc;
        }

        public IEnumerator GetEnumerator() { return m_documents.GetEnumerator(); }
    }
}
