// Stand-in for AutoCAD's Autodesk.AutoCAD.Geometry circular arcs and the collections the drawing
// primitives take, not the real AutoCAD: only the members the project's files call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>An arc of a circle, from a start to an end angle (its parameters) counter-clockwise about its normal.</summary>
    public class CircularArc3d
    {
        private readonly Vector3d m_ref;
        private readonly double m_start, m_end;

        /// <summary>The full circle.</summary>
        public CircularArc3d(Point3d center, Vector3d normal, double radius)
            : this(center, normal, Axis(center, normal), radius, 0, 2 * Math.PI) { }

        public CircularArc3d(Point3d center, Vector3d normal, Vector3d referenceVector, double radius, double startAngle, double endAngle)
        {
            Center = center; Normal = normal.GetNormal(); Radius = radius;
            m_ref = referenceVector.GetNormal(); m_start = startAngle; m_end = endAngle;
        }

        /// <summary>The arc from the start through the point to the end; throws for points on one line.</summary>
        public CircularArc3d(Point3d start, Point3d point, Point3d end)
        {
            Vector3d a = end.GetVectorTo(start), b = end.GetVectorTo(point), axb = a.CrossProduct(b);
            double d = 2 * axb.DotProduct(axb);
            if (d < 1e-20) throw new ArgumentException("eInvalidInput: the points are on one line");
            Vector3d u = a.DotProduct(a) * b + -b.DotProduct(b) * a;
            Center = end + (1 / d) * u.CrossProduct(axb);
            Normal = axb.GetNormal();
            Radius = Center.DistanceTo(start);
            m_ref = Center.GetVectorTo(start).GetNormal();
            m_end = AngleOf(end);
        }

        public Point3d Center { get; }
        public Vector3d Normal { get; }
        public double Radius { get; }

        public Interval GetInterval() { return new Interval(m_start, m_end, 1e-12); }
        public double GetLength(double fromParameter, double toParameter, double tolerance) { return Radius * Math.Abs(toParameter - fromParameter); }

        /// <summary>Points evenly spread from the start to the end, both included.</summary>
        public PointOnCurve3d[] GetSamplePoints(int numSample)
        {
            return Enumerable.Range(0, numSample).Select(i => new PointOnCurve3d(At(m_start + (m_end - m_start) * i / (numSample - 1)))).ToArray();
        }

        /// <summary>Points whose chords keep within the deviation of the arc; throws for a deviation the chords can't meet.</summary>
        public PointOnCurve3d[] GetSamplePoints(double fromParameter, double toParameter, double approxEps)
        {
            double step = 2 * Math.Acos(Math.Max(-1, 1 - approxEps / Radius));
            if (!(step > 0)) throw new ArgumentException("eInvalidInput: deviation " + approxEps);
            int n = (int)Math.Ceiling((toParameter - fromParameter) / step) + 1;
            return Enumerable.Range(0, n).Select(i => new PointOnCurve3d(At(fromParameter + (toParameter - fromParameter) * i / (n - 1)))).ToArray();
        }

        private Point3d At(double angle)
        {
            return Center + Radius * Math.Cos(angle) * m_ref + Radius * Math.Sin(angle) * Normal.CrossProduct(m_ref);
        }

        private double AngleOf(Point3d p)
        {
            Vector3d v = Center.GetVectorTo(p);
            double angle = Math.Atan2(m_ref.CrossProduct(v).DotProduct(Normal), m_ref.DotProduct(v));
            return angle <= 0 ? angle + 2 * Math.PI : angle;
        }

        private static Vector3d Axis(Point3d center, Vector3d normal)
        {
            Vector3d u, v;
            new Plane(center, normal).Axes(out u, out v);
            return u;
        }
    }

    public struct Interval
    {
        public Interval(double lowerBound, double upperBound, double tolerance) { LowerBound = lowerBound; UpperBound = upperBound; }
        public double LowerBound { get; }
        public double UpperBound { get; }
    }

    public class PointOnCurve3d
    {
        public PointOnCurve3d(Point3d point) { Point = point; }
        public Point3d Point { get; }
    }

    public class IntegerCollection
    {
        private readonly List<int> m_items = new List<int>();
        public int Count { get { return m_items.Count; } }
        public int this[int index] { get { return m_items[index]; } }
    }

    public class Vector3dCollection { }
    public class IntPtrCollection { }
}
