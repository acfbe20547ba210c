// Stand-in for the Revit API (Autodesk.Revit.DB.Architecture, .Mechanical): rooms and spaces of the in-memory model.
namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement { }
}

namespace Autodesk.Revit.DB.Analysis
{
    /// <summary>The analysis namespace that some add-in files import; nothing in it is called.</summary>
    public class SpatialFieldManager : Element { SpatialFieldManager() { } }
}
