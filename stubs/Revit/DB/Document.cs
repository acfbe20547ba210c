// Stand-in for the Revit API (Autodesk.Revit.DB): a document holds the elements of the in-memory model by id;
// changes are allowed inside a started transaction and reported by DocumentChanged when it commits.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        internal readonly SortedDictionary<int, Element> _elements = new SortedDictionary<int, Element>();
        internal Transaction OpenTransaction;
        internal readonly HashSet<ElementId> Modified = new HashSet<ElementId>();

        internal Document(ApplicationServices.Application app) { Application = app; ParameterBindings = new BindingMap(this); }

        public ApplicationServices.Application Application { get; }
        public string PathName { get; internal set; } = "";
        public string Title { get; internal set; } = "Project1";
        public BindingMap ParameterBindings { get; }
        public View ActiveView { get; internal set; }
        public ProjectLocation ActiveProjectLocation => _location ?? (_location = new ProjectLocation { Document = this });
        ProjectLocation _location;

        internal IEnumerable<Element> Elements => _elements.Values;

        public Element GetElement(ElementId id) { Element e; return id != null && _elements.TryGetValue(id.IntegerValue, out e) ? e : null; }

        /// <summary>Stand-in's own: puts an element of the model file into the document.</summary>
        internal void AddElement(Element e, int id)
        {
            e.Id = new ElementId(id);
            e.Document = this;
            _elements[id] = e;
        }
        internal bool _loaded;

        internal void CheckModifiable()
        {
            if (_loaded && OpenTransaction == null)
                throw new InvalidOperationException("Attempt to modify the model outside of transaction.");
        }
        internal void MarkModified(ElementId id)
        {
            if (!_loaded) return;
            CheckModifiable();
            Modified.Add(id);
        }

        internal void EndTransaction(string name, bool commit)
        {
            OpenTransaction = null;
            var modified = Modified.ToList();
            Modified.Clear();
            if (commit && modified.Count > 0)
                Application.Raise(this, new DocumentChangedEventArgs(modified, name));
        }

        public void SaveAs(string path)
        {
            Application.Raise(this, new DocumentSavingEventArgs(this));
            ModelFile.Save(this, path);
            PathName = System.IO.Path.GetFullPath(path);
        }
    }

    public class Reference
    {
        public ElementId ElementId { get; }
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }

    public class Transaction : IDisposable
    {
        readonly Document _doc;
        string _name;
        TransactionStatus _status = TransactionStatus.Uninitialized;
        public Transaction(Document doc) : this(doc, "") { }
        public Transaction(Document doc, string name) { _doc = doc; _name = name; }
        public TransactionStatus Start() => Start(_name);
        public TransactionStatus Start(string name)
        {
            if (_doc.OpenTransaction != null) throw new InvalidOperationException("A transaction is already open in this document.");
            _name = name;
            _doc.OpenTransaction = this;
            return _status = TransactionStatus.Started;
        }
        public TransactionStatus Commit() => End(true, TransactionStatus.Committed);
        TransactionStatus End(bool commit, TransactionStatus status)
        {
            if (_status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            _doc.EndTransaction(_name, commit);
            return _status = status;
        }
        public void Dispose() { if (_status == TransactionStatus.Started) End(false, TransactionStatus.RolledBack); }
    }
}
