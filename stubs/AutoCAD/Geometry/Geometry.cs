// Stand-in for AutoCAD's Autodesk.AutoCAD.Geometry: plain points, vectors and 4x4 matrices,
// only the members the project's files call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public override string ToString() { return "(" + X + "," + Y + ")"; }
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        public Vector3d TransformBy(Matrix3d m) { return m.Apply(X, Y, Z, 0).AsVector(); }
        public override string ToString() { return "(" + X + "," + Y + "," + Z + ")"; }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin { get { return new Point3d(); } }
        public Vector3d GetAsVector() { return new Vector3d(X, Y, Z); }
        public Point3d TransformBy(Matrix3d m) { return m.Apply(X, Y, Z, 1); }
        public double DistanceTo(Point3d p) { return new Vector3d(p.X - X, p.Y - Y, p.Z - Z).Length; }
        /// <summary>Projects the point onto the plane and gives its coordinates in the plane's own axes.</summary>
        public Point2d Convert2d(Plane plane)
        {
            Vector3d d = new Vector3d(X - plane.Origin.X, Y - plane.Origin.Y, Z - plane.Origin.Z);
            Vector3d u, v;
            plane.Axes(out u, out v);
            return new Point2d(d.X * u.X + d.Y * u.Y + d.Z * u.Z, d.X * v.X + d.Y * v.Y + d.Z * v.Z);
        }
        public static bool operator ==(Point3d a, Point3d b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Point3d a, Point3d b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Point3d && (Point3d)obj == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode(); }
        public override string ToString() { return "(" + X + "," + Y + "," + Z + ")"; }
        internal Vector3d AsVector() { return new Vector3d(X, Y, Z); }
    }

    /// <summary>A plane through an origin with a normal.</summary>
    public class Plane
    {
        public Plane(Point3d origin, Vector3d normal) { Origin = origin; Normal = normal; }
        public Point3d Origin { get; }
        public Vector3d Normal { get; }

        internal void Axes(out Vector3d u, out Vector3d v)
        {
            double l = Normal.Length;
            Vector3d n = new Vector3d(Normal.X / l, Normal.Y / l, Normal.Z / l);
            // Any unit vector perpendicular to the normal; for the Z axis this is the X axis.
            Vector3d a = Math.Abs(n.X) < 0.9 ? new Vector3d(1, 0, 0) : new Vector3d(0, 1, 0);
            double d = a.X * n.X + a.Y * n.Y + a.Z * n.Z;
            u = new Vector3d(a.X - d * n.X, a.Y - d * n.Y, a.Z - d * n.Z);
            double ul = u.Length;
            u = new Vector3d(u.X / ul, u.Y / ul, u.Z / ul);
            v = new Vector3d(n.Y * u.Z - n.Z * u.Y, n.Z * u.X - n.X * u.Z, n.X * u.Y - n.Y * u.X);
        }
    }

    /// <summary>A 4x4 transformation matrix, row-major, acting on column vectors.</summary>
    public struct Matrix3d
    {
        private readonly double[] m_v;

        public Matrix3d(double[] values)
        {
            if (values == null || values.Length != 16) throw new ArgumentException("16 values expected");
            m_v = (double[])values.Clone();
        }

        private double[] V { get { return m_v ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }; } }

        public static Matrix3d Identity { get { return new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }); } }

        public double this[int row, int column] { get { return V[row * 4 + column]; } }

        public double[] ToArray() { return (double[])V.Clone(); }

        public static Matrix3d Displacement(Vector3d v)
        {
            return new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });
        }

        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            double l = axis.Length, x = axis.X / l, y = axis.Y / l, z = axis.Z / l;
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var r = new Matrix3d(new double[] {
                t*x*x + c,   t*x*y - s*z, t*x*z + s*y, 0,
                t*x*y + s*z, t*y*y + c,   t*y*z - s*x, 0,
                t*x*z - s*y, t*y*z + s*x, t*z*z + c,   0,
                0, 0, 0, 1 });
            return Displacement(center.GetAsVector()) * r * Displacement(new Vector3d(-center.X, -center.Y, -center.Z));
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] x = a.V, y = b.V, r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
            return new Matrix3d(r);
        }

        internal Point3d Apply(double x, double y, double z, double w)
        {
            double[] v = V;
            return new Point3d(v[0] * x + v[1] * y + v[2] * z + v[3] * w,
                               v[4] * x + v[5] * y + v[6] * z + v[7] * w,
                               v[8] * x + v[9] * y + v[10] * z + v[11] * w);
        }

        /// <summary>Inverse by Gauss-Jordan elimination; throws for a singular matrix.</summary>
        public Matrix3d Inverse()
        {
            double[] a = V.Clone() as double[], r = Identity.ToArray();
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int i = c + 1; i < 4; i++) if (Math.Abs(a[i * 4 + c]) > Math.Abs(a[p * 4 + c])) p = i;
                if (Math.Abs(a[p * 4 + c]) < 1e-12) throw new InvalidOperationException("Matrix is singular");
                for (int j = 0; j < 4; j++)
                {
                    double t = a[c * 4 + j]; a[c * 4 + j] = a[p * 4 + j]; a[p * 4 + j] = t;
                    t = r[c * 4 + j]; r[c * 4 + j] = r[p * 4 + j]; r[p * 4 + j] = t;
                }
                double d = a[c * 4 + c];
                for (int j = 0; j < 4; j++) { a[c * 4 + j] /= d; r[c * 4 + j] /= d; }
                for (int i = 0; i < 4; i++)
                {
                    if (i == c) continue;
                    double f = a[i * 4 + c];
                    for (int j = 0; j < 4; j++) { a[i * 4 + j] -= f * a[c * 4 + j]; r[i * 4 + j] -= f * r[c * 4 + j]; }
                }
            }
            return new Matrix3d(r);
        }
    }

    public class Point3dCollection : IEnumerable
    {
        private readonly List<Point3d> m_items = new List<Point3d>();
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) { m_items.AddRange(points); }
        public int Count { get { return m_items.Count; } }
        public Point3d this[int index] { get { return m_items[index]; } set { m_items[index] = value; } }
        public int Add(Point3d p) { m_items.Add(p); return m_items.Count - 1; }
        public void RemoveAt(int index) { m_items.RemoveAt(index); }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class Point2dCollection : IEnumerable
    {
        private readonly List<Point2d> m_items = new List<Point2d>();
        public int Count { get { return m_items.Count; } }
        public Point2d this[int index] { get { return m_items[index]; } }
        public int Add(Point2d p) { m_items.Add(p); return m_items.Count - 1; }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }
}
