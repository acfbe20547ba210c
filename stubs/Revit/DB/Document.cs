// Stand-in for the Revit API (Autodesk.Revit.DB): a document holds the elements of the in-memory model by id;
// changes are allowed inside a started transaction and reported by DocumentChanged when it commits; a rolled back
// transaction, sub-transaction or group undoes the changes made in it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        internal readonly SortedDictionary<int, Element> _elements = new SortedDictionary<int, Element>();
        internal Transaction OpenTransaction;
        internal readonly HashSet<ElementId> Modified = new HashSet<ElementId>(), Added = new HashSet<ElementId>(), Deleted = new HashSet<ElementId>();

        internal Document(ApplicationServices.Application app) { Application = app; ParameterBindings = new BindingMap(this); }

        public ApplicationServices.Application Application { get; }
        public string PathName { get; internal set; } = "";
        public string Title { get; internal set; } = "Project1";
        public BindingMap ParameterBindings { get; }
        public DocumentSettings Settings { get; } = new DocumentSettings();
        public bool IsModifiable => OpenTransaction != null;
        public bool IsFamilyDocument { get; internal set; }
        /// <summary>A document is linked when another open one holds a link type of its title.</summary>
        public bool IsLinked => Application.Documents.Cast<Document>().Any(d => d != this && d.Elements.OfType<RevitLinkType>().Any(t => t.Name == Title));
        public View ActiveView { get; internal set; }
        public ProjectLocation ActiveProjectLocation => _location ?? (_location = new ProjectLocation { Document = this });
        ProjectLocation _location;

        internal IEnumerable<Element> Elements => _elements.Values;

        public Element GetElement(Reference r) => GetElement(r?.ElementId);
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
        /// <summary>Stand-in's own: how to take back a change made in the open transaction.</summary>
        internal readonly List<Action> Undo = new List<Action>();
        internal TransactionGroup OpenGroup;
        internal void AddUndo(Action undo) { if (OpenTransaction != null) Undo.Add(undo); }
        internal static void RunUndo(List<Action> undo, int from)
        {
            for (int i = undo.Count - 1; i >= from; i--) undo[i]();
            undo.RemoveRange(from, undo.Count - from);
        }

        internal void MarkModified(ElementId id)
        {
            if (!_loaded) return;
            CheckModifiable();
            Modified.Add(id);
        }
        internal void MarkAdded(ElementId id) { if (_loaded) Added.Add(id); }
        /// <summary>An element added and deleted in the same transaction is reported as neither.</summary>
        internal void MarkDeleted(ElementId id) { if (_loaded && !Added.Remove(id)) Deleted.Add(id); }

        internal void EndTransaction(string name, bool commit)
        {
            OpenTransaction = null;
            if (!commit) RunUndo(Undo, 0);
            else if (OpenGroup != null) OpenGroup.Undo.AddRange(Undo);
            Undo.Clear();
            var added = Added.ToList();
            var deleted = Deleted.ToList();
            var modified = Modified.Where(id => !Added.Contains(id) && !Deleted.Contains(id)).ToList();
            Modified.Clear(); Added.Clear(); Deleted.Clear();
            if (commit && added.Count + deleted.Count + modified.Count > 0)
                Application.Raise(this, new DocumentChangedEventArgs(added, deleted, modified, name));
        }

        public void SaveAs(string path)
        {
            Application.Raise(this, new DocumentSavingEventArgs(this));
            ModelFile.Save(this, path);
            PathName = System.IO.Path.GetFullPath(path);
        }
    }

    /// <summary>A picked element or face of it, or what a dimension measures to: a line (a location or core line, a grid line, a
    /// detail line) or a face of an element.</summary>
    public class Reference
    {
        internal Reference(ElementId id, GeometryObject o = null) { ElementId = id; Object = o; }
        public ElementId ElementId { get; }
        internal readonly GeometryObject Object;
        /// <summary>Where a ray met the reference (ReferenceIntersector).</summary>
        public XYZ GlobalPoint { get; internal set; }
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
        public TransactionStatus RollBack() => End(false, TransactionStatus.RolledBack);
        TransactionStatus End(bool commit, TransactionStatus status)
        {
            if (_status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            _doc.EndTransaction(_name, commit);
            return _status = status;
        }
        public void Dispose() { if (_status == TransactionStatus.Started) End(false, TransactionStatus.RolledBack); }
    }

    /// <summary>A step inside an open transaction that can be taken back on its own.</summary>
    public class SubTransaction : IDisposable
    {
        readonly Document _doc;
        int _from = -1;
        public SubTransaction(Document doc) { _doc = doc; }
        public TransactionStatus Start()
        {
            if (_doc.OpenTransaction == null) throw new InvalidOperationException("A sub-transaction needs an open transaction.");
            _from = _doc.Undo.Count;
            return TransactionStatus.Started;
        }
        public TransactionStatus Commit() { Check(); _from = -1; return TransactionStatus.Committed; }
        public TransactionStatus RollBack() { Check(); Document.RunUndo(_doc.Undo, _from); _from = -1; return TransactionStatus.RolledBack; }
        void Check() { if (_from < 0 || _doc.OpenTransaction == null) throw new InvalidOperationException("The sub-transaction has not been started."); }
        public void Dispose() { if (_from >= 0 && _doc.OpenTransaction != null) RollBack(); }
    }

    /// <summary>Transactions run one after another inside it; rolling the group back undoes the committed ones.</summary>
    public class TransactionGroup : IDisposable
    {
        readonly Document _doc;
        internal readonly List<Action> Undo = new List<Action>();
        public TransactionGroup(Document doc) { _doc = doc; }
        public TransactionStatus Start(string name)
        {
            if (_doc.OpenTransaction != null || _doc.OpenGroup != null) throw new InvalidOperationException("A transaction or group is already open in this document.");
            _doc.OpenGroup = this;
            return TransactionStatus.Started;
        }
        public TransactionStatus Commit() { End(); Undo.Clear(); return TransactionStatus.Committed; }
        public TransactionStatus RollBack() { End(); Document.RunUndo(Undo, 0); return TransactionStatus.RolledBack; }
        void End()
        {
            if (_doc.OpenGroup != this) throw new InvalidOperationException("The transaction group has not been started.");
            if (_doc.OpenTransaction != null) throw new InvalidOperationException("A transaction in the group is still open.");
            _doc.OpenGroup = null;
        }
        public void Dispose() { if (_doc.OpenGroup == this && _doc.OpenTransaction == null) RollBack(); }
    }

    /// <summary>Revit's Settings class. No caller names the type, and under its own name it would clash with the
    /// add-in's Properties.Settings in the files that import both namespaces.</summary>
    public class DocumentSettings
    {
        internal DocumentSettings() { }
        public Categories Categories { get; } = new Categories();
    }

    /// <summary>The document's categories: every named BuiltInCategory, then those made in the document (imported files');
    /// another value is not a category of the document.</summary>
    public class Categories : IEnumerable
    {
        readonly Dictionary<BuiltInCategory, Category> _own = new Dictionary<BuiltInCategory, Category>();
        internal readonly List<Category> Made = new List<Category>();
        internal Categories() { }
        public Category get_Item(BuiltInCategory bic)
        {
            if (bic == BuiltInCategory.INVALID || !Enum.IsDefined(typeof(BuiltInCategory), bic)) return null;
            Category c;
            if (!_own.TryGetValue(bic, out c)) _own[bic] = c = new Category(bic);
            return c;
        }
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Category this[BuiltInCategory bic] => get_Item(bic);
        public IEnumerator GetEnumerator() => ((BuiltInCategory[])Enum.GetValues(typeof(BuiltInCategory))).Select(get_Item).Where(c => c != null).Concat(Made).GetEnumerator();
        /// <summary>Stand-in's own: every category and subcategory of the document.</summary>
        internal IEnumerable<Category> All => this.Cast<Category>().SelectMany(c => new[] { c }.Concat(c.Subs));
    }
}
