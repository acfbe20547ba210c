using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Altavan.RevitXT.Geometry.Models
{
    /// <summary>
    /// A selected room that RoomToInstanceController makes a floor of, with the doors that open from it.
    /// </summary>
    class RoomToInstanceModel
    {
        public Room RvtRoom { get; set; }
        public List<Element> Doors { get; } = new List<Element>();

        /// <summary>
        /// The room's boundary loops (the first is the outer one), each a list of segments, as one boundary.
        /// </summary>
        public List<List<List<BoundarySegment>>> GetBoundaries(SpatialElementBoundaryOptions options)
        {
            var loops = RvtRoom.GetBoundarySegments(options).Select(loop => loop.ToList()).ToList();
            return new List<List<List<BoundarySegment>>> { loops };
        }
    }
}
