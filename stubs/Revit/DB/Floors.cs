// Stand-in for the Revit API (Autodesk.Revit.DB): floors made from a closed outline of curves, with openings cut in them.
// A floor keeps its outline and its openings' outlines as loops of points (an arc by its ends and middle point), the outer
// one counter-clockwise, openings clockwise, as its top face's edge loops; its box spans the outline at its level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class HostObject : Element { }

    public class CurveArray : IEnumerable<Curve>
    {
        readonly List<Curve> _items = new List<Curve>();
        public void Append(Curve c) => _items.Add(c);
        public IEnumerator<Curve> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A closed loop of curves.</summary>
    public class CurveLoop : IEnumerable<Curve>
    {
        readonly List<Curve> _curves;
        internal CurveLoop(IEnumerable<Curve> curves) { _curves = curves.ToList(); }
        public IEnumerator<Curve> GetEnumerator() => _curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A planar face bounded by loops of points.</summary>
    public class Face : GeometryObject
    {
        readonly List<List<XYZ>> _loops;
        internal Face(List<List<XYZ>> loops) { _loops = loops; }
        public IList<CurveLoop> GetEdgesAsCurveLoops() =>
            _loops.Select(l => new CurveLoop(l.Select((p, i) => (Curve)new Line(p, l[(i + 1) % l.Count])))).ToList();
    }

    public class Opening : Element { }

    public partial class Floor : HostObject
    {
        internal readonly List<List<XYZ>> Loops = new List<List<XYZ>>();

        /// <summary>Stand-in's own: the points of a closed outline, turned so that it runs counter-clockwise (or clockwise).</summary>
        internal static List<XYZ> Loop(CurveArray curves, bool counterClockwise)
        {
            var points = curves.SelectMany(c => c.Tessellate().Take(c.Tessellate().Count - 1)).ToList();
            var area = points.Select((p, i) => p.X * points[(i + 1) % points.Count].Y - points[(i + 1) % points.Count].X * p.Y).Sum();
            if (area > 0 != counterClockwise) points.Reverse();
            return points;
        }
    }

    public static class HostObjectUtils
    {
        /// <summary>The wall's face on that side: half its width away from its location line (exterior to the left of it).</summary>
        public static IList<Reference> GetSideFaces(HostObject host, ShellLayerType side)
        {
            var wall = host as Wall;
            var line = (wall?.Location as LocationCurve)?.Curve;
            if (line == null) return new List<Reference>();
            var n = wall.ExteriorNormal * (side == ShellLayerType.Exterior ? 1 : -1);
            return new List<Reference> { new Reference(wall.Id, new PlanarFace(line.GetEndPoint(0) + n * (wall.Width / 2), n)) };
        }

        /// <summary>The floor's top face (other hosts have none in the stand-in).</summary>
        public static IList<Reference> GetTopFaces(HostObject host) => host is Floor f && f.Loops.Count > 0
            ? new List<Reference> { new Reference(host.Id, new Face(f.Loops.Select(l => l.ToList()).ToList())) } : new List<Reference>();
    }

    public partial class Element
    {
        public GeometryObject GetGeometryObjectFromReference(Reference reference) => reference.ElementId == Id ? reference.Object : null;
    }
}
