// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices): the application opens JSON model files and raises the document events.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        readonly List<Document> _docs = new List<Document>();
        /// <summary>Stand-in's own: a new application session (the host runner and tests make one).</summary>
        public Application() { }

        internal object ActiveUIDocument;
        public Creation.Application Create { get; } = new Creation.Application();
        /// <summary>The shared parameter file named in the options (none in a new session).</summary>
        public string SharedParametersFilename { get; set; } = "";
        /// <summary>The named shared parameter file, or null when none is named or it does not exist.</summary>
        public DefinitionFile OpenSharedParameterFile() => System.IO.File.Exists(SharedParametersFilename) ? new DefinitionFile(SharedParametersFilename) : null;
        /// <summary>The user name of the session: the system's user.</summary>
        public string Username { get; set; } = Environment.UserName;
        public DocumentSet Documents { get { var s = new DocumentSet(); s._items.AddRange(_docs); return s; } }

        internal event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        internal event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        internal event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        internal event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;

        internal Document OpenDocumentFile(string path)
        {
            var doc = ModelFile.Load(this, path);
            _docs.Add(doc);
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs());
            return doc;
        }
        internal void Close(Document doc) => _docs.Remove(doc);
        internal void Raise(Document doc, EventArgs e)
        {
            if (e is DocumentChangedEventArgs c) DocumentChanged?.Invoke(this, c);
            else if (e is DocumentSavingEventArgs s) DocumentSaving?.Invoke(this, s);
        }
        /// <summary>Stand-in's own: the host raises this before a synchronise-with-central request.</summary>
        public void RaiseSynchronizing(Document doc) => DocumentSynchronizingWithCentral?.Invoke(this, new DocumentSynchronizingWithCentralEventArgs(doc));
    }

    /// <summary>The application events as seen from an add-in's startup; they are the session's own.
    /// The stand-in creates and closes no documents: those two events are never raised.</summary>
    public class ControlledApplication
    {
        readonly Application _app;
        internal ControlledApplication(Application app) { _app = app; }
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged { add { _app.DocumentChanged += value; } remove { _app.DocumentChanged -= value; } }
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add { _app.DocumentOpened += value; } remove { _app.DocumentOpened -= value; } }
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated { add { } remove { } }
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed { add { } remove { } }
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving { add { _app.DocumentSaving += value; } remove { _app.DocumentSaving -= value; } }
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral { add { _app.DocumentSynchronizingWithCentral += value; } remove { _app.DocumentSynchronizingWithCentral -= value; } }
    }
}

namespace Autodesk.Revit.Creation
{
    /// <summary>Application.Create: makes geometry options, curve arrays and points.</summary>
    public class Application
    {
        internal Application() { }
        public DB.Options NewGeometryOptions() => new DB.Options();
        public DB.CurveArray NewCurveArray() => new DB.CurveArray();
        public DB.XYZ NewXYZ(double x, double y, double z) => new DB.XYZ(x, y, z);
    }
}

namespace Autodesk.Revit.DB
{
    public class DocumentSet : System.Collections.IEnumerable
    {
        internal readonly List<Document> _items = new List<Document>();
        public System.Collections.IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
