// Stand-in for the Revit API (Autodesk.Revit.DB worksets and Autodesk.Revit.DB.Structure): worksets and rebar of the in-memory model.
namespace Autodesk.Revit.DB
{
    /// <summary>An element's workset is the integer of its "Workset" parameter (none: 0).</summary>
    public class WorksetId
    {
        internal int IntegerValue;
    }
    public class Workset
    {
        public WorksetId Id { get; } = new WorksetId();
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public class Rebar : Element
    {
        public ElementId GetHostId() => IdParameter("Host");
    }
}
