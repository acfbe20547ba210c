// Stand-in for AutoCAD's Autodesk.AutoCAD.Geometry 2D line segment, not the real AutoCAD:
// only the members the project's files call.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public class LineSegment2d
    {
        public LineSegment2d(Point2d start, Point2d end) { Set(start, end); }
        public Point2d StartPoint { get; private set; }
        public Point2d EndPoint { get; private set; }
        public double Length { get { return StartPoint.GetDistanceTo(EndPoint); } }
        public void Set(Point2d start, Point2d end) { StartPoint = start; EndPoint = end; }

        /// <summary>The point where the two segments cross, or null when they do not (parallel ones never do here).</summary>
        public Point2d[] IntersectWith(LineSegment2d other)
        {
            Vector2d r = StartPoint.GetVectorTo(EndPoint), s = other.StartPoint.GetVectorTo(other.EndPoint);
            double d = r.X * s.Y - r.Y * s.X;
            if (Math.Abs(d) < 1e-12) return null;
            Vector2d q = StartPoint.GetVectorTo(other.StartPoint);
            double t = (q.X * s.Y - q.Y * s.X) / d, u = (q.X * r.Y - q.Y * r.X) / d;
            const double eps = 1e-10;
            if (t < -eps || t > 1 + eps || u < -eps || u > 1 + eps) return null;
            return new[] { new Point2d(StartPoint.X + t * r.X, StartPoint.Y + t * r.Y) };
        }
    }
}
