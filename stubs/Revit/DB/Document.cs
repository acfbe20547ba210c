// Stand-in for the Revit API (Autodesk.Revit.DB): a document holds the elements of the in-memory model by id;
// changes are allowed inside a started transaction and reported by DocumentChanged when it commits.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public partial class Document : IDisposable
    {
        internal readonly SortedDictionary<int, Element> _elements = new SortedDictionary<int, Element>();
        internal Transaction OpenTransaction;
        internal readonly HashSet<ElementId> Added = new HashSet<ElementId>(), Deleted = new HashSet<ElementId>(), Modified = new HashSet<ElementId>();
        int _nextId = 1;

        internal Document(ApplicationServices.Application app) { Application = app; ParameterBindings = new BindingMap(this); }

        public ApplicationServices.Application Application { get; }
        public string PathName { get; internal set; } = "";
        public string Title { get; set; } = "Project1";
        public bool IsFamilyDocument { get; set; }
        public bool IsModified { get; internal set; }
        public bool IsReadOnly => false;
        public bool IsLinked => false;
        public Settings Settings { get; } = new Settings();
        public BindingMap ParameterBindings { get; }
        public View ActiveView { get; set; }
        public ProjectLocation ActiveProjectLocation => _elements.Values.OfType<ProjectLocation>().FirstOrDefault() ?? (_location ?? (_location = new ProjectLocation { Document = this, Name = "Internal" }));
        ProjectLocation _location;
        public ProjectInfo ProjectInformation => _elements.Values.OfType<ProjectInfo>().FirstOrDefault();

        internal IEnumerable<Element> Elements => _elements.Values;

        public Element GetElement(ElementId id) { Element e; return id != null && _elements.TryGetValue(id.IntegerValue, out e) ? e : null; }
        public Element GetElement(string uniqueId) => _elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        public Element GetElement(Reference r) => GetElement(r?.ElementId);

        public ICollection<ElementId> Delete(ElementId id) => Delete(new List<ElementId> { id });
        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            CheckModifiable();
            var gone = new List<ElementId>();
            foreach (var id in ids.ToList())
            {
                Element e;
                if (!_elements.TryGetValue(id.IntegerValue, out e)) continue;
                _elements.Remove(id.IntegerValue);
                e.Document = null;
                gone.Add(id);
                if (!Added.Remove(id)) Deleted.Add(id);
                Modified.Remove(id);
            }
            return gone;
        }

        /// <summary>Stand-in's own: puts an element into the document (model loader, tests, and new elements made by commands).</summary>
        public T AddElement<T>(T e, int id = 0) where T : Element
        {
            if (OpenTransaction == null && _loaded) CheckModifiable();
            if (id <= 0) id = _nextId;
            _nextId = Math.Max(_nextId, id + 1);
            e.Id = new ElementId(id);
            e.Document = this;
            _elements[id] = e;
            if (_loaded) { Added.Add(e.Id); IsModified = true; }
            return e;
        }
        internal bool _loaded;

        internal void CheckModifiable()
        {
            if (_loaded && OpenTransaction == null)
                throw new Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }
        internal void MarkModified(ElementId id)
        {
            if (!_loaded) return;
            CheckModifiable();
            if (!Added.Contains(id)) Modified.Add(id);
            IsModified = true;
        }

        internal void EndTransaction(string name, bool commit)
        {
            OpenTransaction = null;
            var args = new DocumentChangedEventArgs(this, Added.ToList(), Deleted.ToList(), Modified.ToList(), name);
            Added.Clear(); Deleted.Clear(); Modified.Clear();
            if (commit && (args.GetAddedElementIds().Count + args.GetDeletedElementIds().Count + args.GetModifiedElementIds().Count) > 0)
                Application.Raise(this, args);
        }

        public void Regenerate() { }
        public bool Save() { if (string.IsNullOrEmpty(PathName)) throw new Exceptions.InvalidOperationException("The document has never been saved."); SaveAs(PathName); return true; }
        public void SaveAs(string path) => SaveAs(path, new SaveAsOptions());
        public void SaveAs(string path, SaveAsOptions options)
        {
            Application.Raise(this, new DocumentSavingEventArgs(this));
            ModelFile.Save(this, path);
            PathName = System.IO.Path.GetFullPath(path);
            IsModified = false;
        }
        public bool Close() => Close(false);
        public bool Close(bool save) { if (save) Save(); Application.CloseDocument(this); return true; }
        public void Dispose() { }
    }

    public class SaveAsOptions { public bool OverwriteExistingFile { get; set; } }
    public class ProjectInfo : Element { }
    public class Reference
    {
        public Reference(Element e) { ElementId = e.Id; }
        public ElementId ElementId { get; }
        public XYZ GlobalPoint { get; set; }
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }

    public class Transaction : IDisposable
    {
        readonly Document _doc;
        TransactionStatus _status = TransactionStatus.Uninitialized;
        public Transaction(Document doc) : this(doc, "") { }
        public Transaction(Document doc, string name) { _doc = doc; Name = name; }
        public string Name { get; private set; }
        public string GetName() => Name;
        public TransactionStatus Start() => Start(Name);
        public TransactionStatus Start(string name)
        {
            if (_doc.OpenTransaction != null) throw new Exceptions.InvalidOperationException("A transaction is already open in this document.");
            Name = name;
            _doc.OpenTransaction = this;
            return _status = TransactionStatus.Started;
        }
        public TransactionStatus Commit()
        {
            if (_status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            _doc.EndTransaction(Name, true);
            return _status = TransactionStatus.Committed;
        }
        public TransactionStatus RollBack()
        {
            if (_status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            _doc.EndTransaction(Name, false);
            return _status = TransactionStatus.RolledBack;
        }
        public bool IsValidObject => true;
        public void Dispose() { if (_status == TransactionStatus.Started) RollBack(); }
    }
}
