// Stand-in for the Revit API (Autodesk.Revit.DB worksets and Autodesk.Revit.DB.Structure): worksets and rebar of the in-memory model.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>An element's workset is the integer of its "Workset" parameter (none: 0).</summary>
    public class WorksetId
    {
        internal int IntegerValue;
    }
    public enum WorksetKind { UserWorkset }
    public class Workset
    {
        public WorksetId Id { get; } = new WorksetId();
        public string Name { get; internal set; } = "";
        public WorksetKind Kind => WorksetKind.UserWorkset;
        /// <summary>Every workset is open, visible by default and editable; the model file names the default one ("isDefault").</summary>
        public bool IsOpen => true;
        public bool IsVisibleByDefault => true;
        public bool IsEditable => true;
        public bool IsDefaultWorkset { get; internal set; }
    }
    /// <summary>The document's worksets: those the model file lists (a document that lists none is not workshared).</summary>
    public class FilteredWorksetCollector
    {
        IEnumerable<Workset> _items;
        public FilteredWorksetCollector(Document doc) { _items = doc.Worksets; }
        public FilteredWorksetCollector OfKind(WorksetKind kind) { _items = _items.Where(w => w.Kind == kind).ToList(); return this; }
        public IList<Workset> ToWorksets() => _items.ToList();
    }
    public partial class Document
    {
        internal readonly List<Workset> Worksets = new List<Workset>();
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural }

    public class Rebar : Element
    {
        public ElementId GetHostId() => IdParameter("Host");
    }
}
