// Stand-in for AutoCAD's hidden-line engine, not the real AutoCAD: the engine is a renderer and
// is not rebuilt. It projects the edges of the given entities along the view direction onto the
// plane through the origin, into lines. Nothing is tested for lying behind something else; only
// a solid's (box's) edge where both faces that meet there face away from the viewer is hidden.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.HiddenLineRemoval
{
    public static class HlrEngine
    {
        /// <summary>
        /// Adds the projected edges of solids and lines to visible or hidden (other entities have
        /// none here); an edge that runs along the view direction projects to a point and is left out.
        /// </summary>
        public static void Run(DBObjectCollection entities, Vector3d viewDirection, DBObjectCollection visible, DBObjectCollection hidden)
        {
            Vector3d d = viewDirection.GetNormal();
            foreach (Entity e in entities.OfType<Entity>())
            {
                var line = e as Line;
                var solid = e as Solid3d;
                var edges = solid != null ? solid.Edges()
                    : line != null ? new[] { Tuple.Create(line.StartPoint, line.EndPoint, -d, -d) }
                    : Enumerable.Empty<Tuple<Point3d, Point3d, Vector3d, Vector3d>>();
                foreach (var edge in edges)
                {
                    var projected = new Line(Project(edge.Item1, d), Project(edge.Item2, d));
                    if (projected.StartPoint.IsEqualTo(projected.EndPoint)) continue;
                    projected.SetPropertiesFrom(e);
                    bool seen = edge.Item3.DotProduct(d) < -1e-9 || edge.Item4.DotProduct(d) < -1e-9;
                    (seen ? visible : hidden).Add(projected);
                }
            }
        }

        private static Point3d Project(Point3d p, Vector3d d) { return p + -p.GetAsVector().DotProduct(d) * d; }
    }
}
