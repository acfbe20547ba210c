// Stand-in for the Revit API (Autodesk.Revit.DB.Events): the document events the application raises.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Events
{
    public class RevitAPIPreDocEventArgs : EventArgs
    {
        internal RevitAPIPreDocEventArgs(Document doc) { Document = doc; }
        public Document Document { get; }
    }

    /// <summary>The elements a committed transaction added, deleted and modified.</summary>
    public class DocumentChangedEventArgs : EventArgs
    {
        readonly ICollection<ElementId> _added, _deleted, _modified;
        readonly string _name;
        internal DocumentChangedEventArgs(ICollection<ElementId> added, ICollection<ElementId> deleted, ICollection<ElementId> modified, string name)
        { _added = added; _deleted = deleted; _modified = modified; _name = name; }
        public ICollection<ElementId> GetAddedElementIds() => _added;
        public ICollection<ElementId> GetDeletedElementIds() => _deleted;
        public ICollection<ElementId> GetModifiedElementIds() => _modified;
        public IList<string> GetTransactionNames() => new List<string> { _name };
    }
    public class DocumentOpenedEventArgs : EventArgs { }
    public class DocumentCreatedEventArgs : EventArgs { }
    public class DocumentClosedEventArgs : EventArgs { }
    public class DocumentSavingEventArgs : RevitAPIPreDocEventArgs { internal DocumentSavingEventArgs(Document d) : base(d) { } }
    public class DocumentPrintingEventArgs : EventArgs { }
    public class DocumentSynchronizingWithCentralEventArgs : RevitAPIPreDocEventArgs { internal DocumentSynchronizingWithCentralEventArgs(Document d) : base(d) { } }
}
