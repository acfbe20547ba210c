using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library.Extensions
{
    /// <summary>
    /// Plan outlines as GPC polygons, one contour each: a floor's top face loops, a door's opening in its wall.
    /// </summary>
    internal static class PolygonExtensions
    {
        /// <summary>
        /// One polygon for each loop of the floor's top faces, the outlines before the holes (a loop running
        /// clockwise seen from above is a hole).
        /// </summary>
        public static List<Polygon> get_Polygon(this Floor floor)
        {
            var polygons = new List<Polygon>();
            foreach (Reference top in HostObjectUtils.GetTopFaces(floor))
            {
                var face = floor.GetGeometryObjectFromReference(top) as Face;
                if (face == null) continue;
                foreach (CurveLoop loop in face.GetEdgesAsCurveLoops())
                    polygons.Add(ToPolygon(loop.SelectMany(c => c.Tessellate().Take(c.Tessellate().Count - 1)).ToList()));
            }
            return polygons.OrderBy(p => p.ContourIsHole[0]).ToList();
        }

        /// <summary>
        /// The door's opening in its host wall, seen from above: as wide as the door, as deep as the wall,
        /// centred on the door's location point.
        /// </summary>
        public static Polygon get_PolygonFromDoor(this FamilyInstance door)
        {
            var width = (door.get_Parameter(BuiltInParameter.DOOR_WIDTH) ?? door.Symbol?.get_Parameter(BuiltInParameter.DOOR_WIDTH))?.AsDouble() ?? 0;
            var hand = door.HandOrientation * (width / 2);
            var facing = door.FacingOrientation * (((door.Host as Wall)?.Width ?? 0) / 2);
            var p = ((LocationPoint)door.Location).Point;
            return ToPolygon(new List<XYZ> { p - hand - facing, p + hand - facing, p + hand + facing, p - hand + facing });
        }

        static Polygon ToPolygon(List<XYZ> points)
        {
            var area = points.Select((p, i) => p.X * points[(i + 1) % points.Count].Y - points[(i + 1) % points.Count].X * p.Y).Sum();
            var polygon = new Polygon();
            polygon.AddContour(new VertexList(points.Select(p => new Vertex(p.X, p.Y)).ToArray()), area < 0);
            return polygon;
        }
    }
}
