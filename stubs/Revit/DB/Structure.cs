// Stand-in for the Revit API (Autodesk.Revit.DB worksets and Autodesk.Revit.DB.Structure): worksets and rebar of the in-memory model.
using System;

namespace Autodesk.Revit.DB
{
    public class WorksetId : IEquatable<WorksetId>
    {
        public WorksetId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public bool Equals(WorksetId o) => o != null && o.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as WorksetId);
        public override int GetHashCode() => IntegerValue;
    }
    public class Workset
    {
        public Workset(WorksetId id, string name) { Id = id; Name = name; }
        public WorksetId Id { get; }
        public string Name { get; }
    }
    /// <summary>An element's workset is the integer of its "Workset" parameter (none: 0).</summary>
    public class ElementWorksetFilter : ElementFilter
    {
        readonly WorksetId _id;
        public ElementWorksetFilter(WorksetId id) : this(id, false) { }
        public ElementWorksetFilter(WorksetId id, bool inverted) { _id = id; Inverted = inverted; }
        internal override bool Test(Element e) => e.WorksetId.Equals(_id);
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public class Rebar : Element
    {
        public ElementId GetHostId() => LookupParameter("Host")?.AsElementId() ?? ElementId.InvalidElementId;
    }
}
