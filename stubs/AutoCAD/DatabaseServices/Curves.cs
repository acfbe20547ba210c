// Stand-in for AutoCAD's curves (Autodesk.AutoCAD.DatabaseServices.Curve, Polyline3d), not the
// real AutoCAD. A curve here is straight (a Line): its parameter is the distance from its start,
// as in AutoCAD. A 3D polyline keeps its vertices as objects of the drawing that it owns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum Intersect { OnBothOperands = 0 }
    public enum Poly3dType { SimplePoly = 0 }

    public abstract class Curve : Entity
    {
        internal abstract Point3d Start { get; }
        internal abstract Point3d End { get; }
        private Vector3d Direction { get { return Start.GetVectorTo(End); } }

        /// <summary>The distance from the start; eInvalidInput for a point off the curve.</summary>
        public double GetParameterAtPoint(Point3d point)
        {
            Vector3d d = Direction;
            double t = Start.GetVectorTo(point).DotProduct(d) / d.DotProduct(d);
            if (t < -1e-9 || t > 1 + 1e-9 || (Start + t * d).DistanceTo(point) > 1e-6) throw new ArgumentException("eInvalidInput: point not on curve");
            return t * d.Length;
        }

        public Point3d GetPointAtParameter(double value) { return Start + (value / Direction.Length) * Direction; }
        public double StartParam { get { return 0; } }
        public double EndParam { get { return Direction.Length; } }

        /// <summary>The pieces between the points, which lie on the curve in order along it.</summary>
        public DBObjectCollection GetSplitCurves(Point3dCollection points)
        {
            var result = new DBObjectCollection();
            var stops = new[] { Start }.Concat(points.Cast<Point3d>()).Concat(new[] { End }).ToList();
            for (int i = 0; i + 1 < stops.Count; i++)
            {
                if (stops[i].DistanceTo(stops[i + 1]) < 1e-9) continue;
                var piece = new Line(stops[i], stops[i + 1]);
                piece.SetPropertiesFrom(this);
                result.Add(piece);
            }
            return result;
        }

        /// <summary>
        /// Adds the point where this curve crosses the other line, both seen projected onto the plane
        /// (the point lies on this curve), where it lies within both (OnBothOperands, the one kind here).
        /// </summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Plane projectionPlane, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            var other = entityPointer as Curve;
            if (other == null) throw new NotSupportedException("eNotImplemented: intersection with " + entityPointer.GetType().Name);
            Vector3d u, v;
            projectionPlane.Axes(out u, out v);
            Vector3d d1 = Direction, d2 = other.Direction, w = Start.GetVectorTo(other.Start);
            double a = d1.DotProduct(u), b = d1.DotProduct(v), c = d2.DotProduct(u), d = d2.DotProduct(v);
            double det = a * -d - -c * b;
            if (Math.Abs(det) < 1e-12) return;
            double wx = w.DotProduct(u), wy = w.DotProduct(v);
            double t = (wx * -d - -c * wy) / det, s = (a * wy - b * wx) / det;
            bool within = t >= -1e-9 && t <= 1 + 1e-9 && s >= -1e-9 && s <= 1 + 1e-9;
            if (within) points.Add(Start + t * d1);
        }
    }

    public class PolylineVertex3d : Entity
    {
        private Point3d m_position;
        public PolylineVertex3d(Point3d point) { m_position = point; }
        public Point3d Position { get { return m_position; } set { Modify(); m_position = value; } }
    }

    public class Polyline3d : Entity, IEnumerable
    {
        internal List<PolylineVertex3d> m_vertices = new List<PolylineVertex3d>();
        private bool m_closed;

        public Polyline3d(Poly3dType polyType, Point3dCollection vertices, bool closed)
        {
            foreach (Point3d p in vertices) m_vertices.Add(new PolylineVertex3d(p));
            m_closed = closed;
        }

        public bool Closed { get { return m_closed; } set { Modify(); m_closed = value; } }

        public ObjectId AppendVertex(PolylineVertex3d vertexToAppend)
        {
            Modify();
            m_vertices.Add(vertexToAppend);
            return Own(vertexToAppend);
        }

        /// <summary>A vertex becomes an object of the drawing once the polyline is in one.</summary>
        private ObjectId Own(PolylineVertex3d v)
        {
            if (Database != null && v.Database == null) Database.AddObject(v, ObjectId);
            return v.ObjectId;
        }

        /// <summary>The ids of the vertices that are not erased.</summary>
        public IEnumerator GetEnumerator() { return m_vertices.Where(v => !v.IsErased).Select(Own).ToList().GetEnumerator(); }

        internal List<Point3d> Points { get { return m_vertices.Where(v => !v.IsErased).Select(v => v.Position).ToList(); } }

        internal override void Transform(Matrix3d m) { foreach (var v in m_vertices) v.Position = v.Position.TransformBy(m); }
        internal override IEnumerable<Point3d> ExtentPoints() { return Points; }

        public override bool WorldDraw(WorldDraw wd)
        {
            List<Point3d> p = Points;
            if (m_closed && p.Count > 0) p.Add(p[0]);
            for (int i = 0; i + 1 < p.Count; i++) wd.Geometry.WorldLine(p[i], p[i + 1]);
            return true;
        }
    }
}
