// Stand-in for the Revit API (Autodesk.Revit.DB.Architecture, .Mechanical): rooms and spaces of the in-memory model.
// Areas (Autodesk.Revit.DB.Area) too. A room's, space's or area's boundary is the outline of its box (none when it has no box:
// it is not placed), whatever the boundary location asked for.
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement { }
}

namespace Autodesk.Revit.DB
{
    public class Area : SpatialElement { }

    public enum SpatialElementBoundaryLocation { Finish, Center, CoreBoundary, CoreCenter }

    public class SpatialElementBoundaryOptions
    {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; } = SpatialElementBoundaryLocation.Finish;
    }

    public class BoundarySegment
    {
        readonly Curve _curve;
        internal BoundarySegment(Curve curve) { _curve = curve; }
        public Curve GetSegmentCurve() => _curve;
    }

    public partial class SpatialElement
    {
        /// <summary>One loop: the four sides of the box at its bottom, counter-clockwise.</summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
        {
            var loops = new List<IList<BoundarySegment>>();
            if (Box == null) return loops;
            var z = Box.Min.Z;
            var p = new[] { new XYZ(Box.Min.X, Box.Min.Y, z), new XYZ(Box.Max.X, Box.Min.Y, z), new XYZ(Box.Max.X, Box.Max.Y, z), new XYZ(Box.Min.X, Box.Max.Y, z) };
            var loop = new List<BoundarySegment>();
            for (int i = 0; i < 4; i++) loop.Add(new BoundarySegment(new Line(p[i], p[(i + 1) % 4])));
            loops.Add(loop);
            return loops;
        }
    }
}

namespace Autodesk.Revit.DB.Analysis
{
    /// <summary>The analysis namespace that some add-in files import; nothing in it is called.</summary>
    public class SpatialFieldManager : Element { SpatialFieldManager() { } }
}
