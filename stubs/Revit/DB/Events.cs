// Stand-in for the Revit API (Autodesk.Revit.DB.Events): the document events the application raises.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Events
{
    public class RevitAPIEventArgs : EventArgs { }
    public class RevitAPIPreEventArgs : RevitAPIEventArgs
    {
        public bool Cancellable => true;
        public bool IsCancelled { get; private set; }
        public void Cancel() { IsCancelled = true; }
    }
    public class RevitAPIPostDocEventArgs : RevitAPIEventArgs
    {
        internal RevitAPIPostDocEventArgs(Document doc) { Document = doc; }
        public Document Document { get; }
        public RevitAPIEventStatus Status => RevitAPIEventStatus.Succeeded;
    }
    public class RevitAPIPreDocEventArgs : RevitAPIPreEventArgs
    {
        internal RevitAPIPreDocEventArgs(Document doc) { Document = doc; }
        public Document Document { get; }
    }
    public enum RevitAPIEventStatus { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public class DocumentChangedEventArgs : RevitAPIEventArgs
    {
        readonly ICollection<ElementId> _added, _deleted, _modified;
        readonly string _name;
        internal DocumentChangedEventArgs(Document doc, ICollection<ElementId> added, ICollection<ElementId> deleted, ICollection<ElementId> modified, string name)
        { _doc = doc; _added = added; _deleted = deleted; _modified = modified; _name = name; }
        readonly Document _doc;
        public Document GetDocument() => _doc;
        public ICollection<ElementId> GetAddedElementIds() => _added;
        public ICollection<ElementId> GetDeletedElementIds() => _deleted;
        public ICollection<ElementId> GetModifiedElementIds() => _modified;
        public IList<string> GetTransactionNames() => new List<string> { _name };
    }
    public class DocumentOpenedEventArgs : RevitAPIPostDocEventArgs { internal DocumentOpenedEventArgs(Document d) : base(d) { } }
    public class DocumentCreatedEventArgs : RevitAPIPostDocEventArgs { internal DocumentCreatedEventArgs(Document d) : base(d) { } }
    public class DocumentClosedEventArgs : RevitAPIEventArgs
    {
        internal DocumentClosedEventArgs(int docId) { DocumentId = docId; }
        public int DocumentId { get; }
    }
    public class DocumentClosingEventArgs : RevitAPIPreDocEventArgs { internal DocumentClosingEventArgs(Document d) : base(d) { } }
    public class DocumentSavingEventArgs : RevitAPIPreDocEventArgs { internal DocumentSavingEventArgs(Document d) : base(d) { } }
    public class DocumentPrintingEventArgs : RevitAPIPreDocEventArgs { internal DocumentPrintingEventArgs(Document d) : base(d) { } }
    public class DocumentSynchronizingWithCentralEventArgs : RevitAPIPreDocEventArgs
    {
        /// <summary>Stand-in's own: a host raises it for a synchronise request.</summary>
        public DocumentSynchronizingWithCentralEventArgs(Document d) : base(d) { }
    }
}
