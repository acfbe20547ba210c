// Stand-in for AutoCAD's Autodesk.AutoCAD.Geometry rays and 3D line segments, not the real AutoCAD:
// only the members the project's files call.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public class LineSegment3d
    {
        public LineSegment3d(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }
    }

    /// <summary>A half-line from a point through a second point.</summary>
    public class Ray3d
    {
        private Point3d m_base;
        private Vector3d m_dir;

        public Ray3d(Point3d start, Point3d through) { m_base = start; m_dir = start.GetVectorTo(through); }

        /// <summary>The unit direction.</summary>
        public Vector3d Direction { get { return m_dir.GetNormal(); } }

        public Ray3d TransformBy(Matrix3d m) { m_base = m_base.TransformBy(m); m_dir = m_dir.TransformBy(m); return this; }

        /// <summary>The shortest distance between the ray and the segment.</summary>
        public double GetDistanceTo(LineSegment3d segment)
        {
            Vector3d d1 = m_dir, d2 = segment.StartPoint.GetVectorTo(segment.EndPoint), r = segment.StartPoint.GetVectorTo(m_base);
            double a = d1.DotProduct(d1), e = d2.DotProduct(d2), f = d2.DotProduct(r), c = d1.DotProduct(r), b = d1.DotProduct(d2);
            double s = 0, t = 0;
            if (e <= 1e-20) s = a <= 1e-20 ? 0 : Math.Max(0, -c / a);
            else if (a <= 1e-20) t = Math.Min(1, Math.Max(0, f / e));
            else
            {
                double denom = a * e - b * b;
                s = denom > 1e-20 ? Math.Max(0, (b * f - c * e) / denom) : 0;
                t = (b * s + f) / e;
                if (t < 0) { t = 0; s = Math.Max(0, -c / a); }
                else if (t > 1) { t = 1; s = Math.Max(0, (b - c) / a); }
            }
            return (m_base + s * d1).DistanceTo(segment.StartPoint + t * d2);
        }
    }
}
