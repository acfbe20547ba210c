// Stand-in for the Revit API (Autodesk.Revit.DB.Architecture): rooms of the in-memory model.
namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        public double UnboundedHeight => LookupParameter("Unbounded Height")?.AsDouble() ?? 0;
        public bool IsPointInRoom(XYZ p) { var b = Box; return b != null && p.X >= b.Min.X && p.X <= b.Max.X && p.Y >= b.Min.Y && p.Y <= b.Max.Y && p.Z >= b.Min.Z && p.Z <= b.Max.Z; }
    }
    public class RoomTag : IndependentTag { }
}
