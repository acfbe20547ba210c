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

    /// <summary>The stand-in adds and deletes no elements: only modified ids are reported.</summary>
    public class DocumentChangedEventArgs : EventArgs
    {
        readonly ICollection<ElementId> _modified;
        readonly string _name;
        internal DocumentChangedEventArgs(ICollection<ElementId> modified, string name) { _modified = modified; _name = name; }
        public ICollection<ElementId> GetAddedElementIds() => new List<ElementId>();
        public ICollection<ElementId> GetDeletedElementIds() => new List<ElementId>();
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
