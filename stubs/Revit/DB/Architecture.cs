// Stand-in for the Revit API (Autodesk.Revit.DB.Architecture, .Mechanical): rooms and spaces of the in-memory model.
namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement { }
}
