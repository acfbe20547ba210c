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
        /// <summary>The views (ids) in which the rebar is drawn over other elements, and the 3D views in which it is solid.</summary>
        internal readonly HashSet<int> Unobscured = new HashSet<int>(), Solid = new HashSet<int>();
        public bool IsUnobscuredInView(View view) => Unobscured.Contains(view.Id.IntegerValue);
        public void SetUnobscuredInView(View view, bool unobscured) => Show(Unobscured, view, unobscured);
        public bool IsSolidInView(View3D view) => Solid.Contains(view.Id.IntegerValue);
        public void SetSolidInView(View3D view, bool solid) => Show(Solid, view, solid);
        void Show(HashSet<int> views, View view, bool on)
        {
            Document?.CheckModifiable();
            var id = view.Id.IntegerValue;
            if (on ? !views.Add(id) : !views.Remove(id)) return;
            Document?.AddUndo(() => { if (on) views.Remove(id); else views.Add(id); });
            Touch();
        }
    }
}
