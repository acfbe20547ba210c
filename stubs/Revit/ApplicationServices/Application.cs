// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices): the application opens JSON model files and raises the document events.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{

    public class Application
    {
        readonly List<Document> _docs = new List<Document>();
        /// <summary>Stand-in's own: a new application session (the host runner and tests make one).</summary>
        public Application() { }

        internal object ActiveUIDocument;
        public string VersionNumber { get; set; } = "2021";
        public string VersionName => "Revit " + VersionNumber;
        public string VersionBuild => VersionNumber + "0000_0000";
        public string Username { get; set; } = Environment.UserName;
        public string SharedParametersFilename { get; set; } = "";
        readonly Dictionary<string, DefinitionFile> _sharedFiles = new Dictionary<string, DefinitionFile>();
        /// <summary>The shared parameter file named by SharedParametersFilename, or null when none is set.</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename)) return null;
            DefinitionFile f;
            if (!_sharedFiles.TryGetValue(SharedParametersFilename, out f)) _sharedFiles[SharedParametersFilename] = f = new DefinitionFile(SharedParametersFilename);
            return f;
        }
        public DocumentSet Documents { get { var s = new DocumentSet(); foreach (var d in _docs) s.Insert(d); return s; } }

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        public event EventHandler<DocumentPrintingEventArgs> DocumentPrinting;
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;

        public Document OpenDocumentFile(string path)
        {
            var doc = ModelFile.Load(this, path);
            _docs.Add(doc);
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(doc));
            return doc;
        }
        internal void CloseDocument(Document doc)
        {
            DocumentClosing?.Invoke(this, new DocumentClosingEventArgs(doc));
            var id = _docs.IndexOf(doc);
            _docs.Remove(doc);
            DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(id));
        }
        internal void Raise(Document doc, EventArgs e)
        {
            if (e is DocumentChangedEventArgs c) DocumentChanged?.Invoke(this, c);
            else if (e is DocumentSavingEventArgs s) DocumentSaving?.Invoke(this, s);
        }
        /// <summary>Stand-in's own: the host raises this before a synchronise-with-central request.</summary>
        public void RaiseSynchronizing(Document doc) => DocumentSynchronizingWithCentral?.Invoke(this, new DocumentSynchronizingWithCentralEventArgs(doc));
    }

    /// <summary>The application events as seen from an add-in's startup; they are the session's own.</summary>
    public class ControlledApplication
    {
        readonly Application _app;
        internal ControlledApplication(Application app) { _app = app; }
        public string VersionNumber => _app.VersionNumber;
        public string VersionName => _app.VersionName;
        public string VersionBuild => _app.VersionBuild;
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged { add { _app.DocumentChanged += value; } remove { _app.DocumentChanged -= value; } }
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add { _app.DocumentOpened += value; } remove { _app.DocumentOpened -= value; } }
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated { add { _app.DocumentCreated += value; } remove { _app.DocumentCreated -= value; } }
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed { add { _app.DocumentClosed += value; } remove { _app.DocumentClosed -= value; } }
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing { add { _app.DocumentClosing += value; } remove { _app.DocumentClosing -= value; } }
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving { add { _app.DocumentSaving += value; } remove { _app.DocumentSaving -= value; } }
        public event EventHandler<DocumentPrintingEventArgs> DocumentPrinting { add { _app.DocumentPrinting += value; } remove { _app.DocumentPrinting -= value; } }
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral { add { _app.DocumentSynchronizingWithCentral += value; } remove { _app.DocumentSynchronizingWithCentral -= value; } }
    }
}

namespace Autodesk.Revit.DB
{
    public class DocumentSet : System.Collections.IEnumerable
    {
        readonly List<Document> _items = new List<Document>();
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public bool Insert(Document d) { _items.Add(d); return true; }
        public System.Collections.IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
