// Stand-in for AutoCAD's Autodesk.AutoCAD.Geometry: plain points, vectors and 4x4 matrices,
// only the members the project's files call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public static Point2d Origin { get { return new Point2d(); } }
        public double GetDistanceTo(Point2d p) { return GetVectorTo(p).Length; }
        public Vector2d GetVectorTo(Point2d p) { return new Vector2d(p.X - X, p.Y - Y); }
        public Point2d TransformBy(Matrix2d m) { return m.Apply(this); }
        public static bool operator ==(Point2d a, Point2d b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Point2d a, Point2d b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Point2d && (Point2d)obj == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }
        public override string ToString() { return "(" + X + "," + Y + ")"; }
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double Length { get { return Math.Sqrt(X * X + Y * Y); } }
        /// <summary>The unit vector; a zero vector stays zero.</summary>
        public Vector2d GetNormal() { double l = Length; return l == 0 ? this : new Vector2d(X / l, Y / l); }
        public static Vector2d operator *(double f, Vector2d v) { return new Vector2d(f * v.X, f * v.Y); }
    }

    /// <summary>A 2D affine transformation (here a displacement).</summary>
    public struct Matrix2d
    {
        private readonly double m_dx, m_dy;
        private Matrix2d(double dx, double dy) { m_dx = dx; m_dy = dy; }
        public static Matrix2d Displacement(Vector2d v) { return new Matrix2d(v.X, v.Y); }
        internal Point2d Apply(Point2d p) { return new Point2d(p.X + m_dx, p.Y + m_dy); }
    }

    /// <summary>Equality tolerances for points and vectors (only the point tolerance is kept: nothing here compares vectors).</summary>
    public struct Tolerance
    {
        public Tolerance(double equalVector, double equalPoint) { EqualPoint = equalPoint; }
        public double EqualPoint { get; }
        /// <summary>The drawing-wide default: points closer than 1e-10 are equal.</summary>
        public static Tolerance Global { get { return new Tolerance(1e-12, 1e-10); } }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d XAxis { get { return new Vector3d(1, 0, 0); } }
        public static Vector3d YAxis { get { return new Vector3d(0, 1, 0); } }
        public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        /// <summary>The unit vector; a zero vector stays zero.</summary>
        public Vector3d GetNormal() { double l = Length; return l == 0 ? this : new Vector3d(X / l, Y / l, Z / l); }
        public Vector3d CrossProduct(Vector3d v) { return new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X); }
        public double DotProduct(Vector3d v) { return X * v.X + Y * v.Y + Z * v.Z; }
        public static Vector3d operator -(Vector3d v) { return new Vector3d(-v.X, -v.Y, -v.Z); }
        public bool IsParallelTo(Vector3d v) { return CrossProduct(v).Length <= 1e-10 * Length * v.Length; }
        public bool IsCodirectionalTo(Vector3d v) { return IsParallelTo(v) && DotProduct(v) > 0; }
        public static Vector3d operator +(Vector3d a, Vector3d b) { return new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3d operator *(double f, Vector3d v) { return new Vector3d(f * v.X, f * v.Y, f * v.Z); }
        public static Vector3d operator *(Vector3d v, double f) { return f * v; }
        public Vector3d TransformBy(Matrix3d m) { return m.Apply(X, Y, Z, 0).GetAsVector(); }
        /// <summary>The vector moved along the projection direction onto the plane with the normal.</summary>
        public Vector3d ProjectTo(Vector3d planeNormal, Vector3d projectionDirection)
        {
            return this + -(DotProduct(planeNormal) / projectionDirection.DotProduct(planeNormal)) * projectionDirection;
        }
        public override string ToString() { return "(" + X + "," + Y + "," + Z + ")"; }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin { get { return new Point3d(); } }
        public double this[int index] { get { return index == 0 ? X : index == 1 ? Y : index == 2 ? Z : throw new IndexOutOfRangeException(); } }
        public double[] ToArray() { return new[] { X, Y, Z }; }
        public Vector3d GetAsVector() { return new Vector3d(X, Y, Z); }
        public Vector3d GetVectorTo(Point3d p) { return new Vector3d(p.X - X, p.Y - Y, p.Z - Z); }
        /// <summary>The point moved away from (factor above 1) or towards the base point.</summary>
        public Point3d ScaleBy(double factor, Point3d basePoint) { return basePoint + factor * basePoint.GetVectorTo(this); }
        public static Point3d operator +(Point3d p, Vector3d v) { return new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z); }
        public static Point3d operator -(Point3d p, Vector3d v) { return new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z); }
        public Point3d TransformBy(Matrix3d m) { return m.Apply(X, Y, Z, 1); }
        public double DistanceTo(Point3d p) { return new Vector3d(p.X - X, p.Y - Y, p.Z - Z).Length; }
        /// <summary>The foot of the perpendicular from the point onto the plane.</summary>
        public Point3d OrthoProject(Plane plane)
        {
            Vector3d n = plane.Normal.GetNormal();
            return this - plane.Origin.GetVectorTo(this).DotProduct(n) * n;
        }
        /// <summary>Equal within 1e-10, the default point tolerance.</summary>
        public bool IsEqualTo(Point3d p) { return DistanceTo(p) <= 1e-10; }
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
    }

    /// <summary>A plane through an origin with a normal.</summary>
    public class Plane
    {
        public Plane(Point3d origin, Vector3d normal) { Origin = origin; Normal = normal; }
        public Point3d Origin { get; }
        public Vector3d Normal { get; }

        /// <summary>The plane's origin and axes; X x Y is the normal.</summary>
        public CoordinateSystem3d GetCoordinateSystem()
        {
            Vector3d u, v;
            Axes(out u, out v);
            return new CoordinateSystem3d(Origin, u, v, Normal.GetNormal());
        }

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

        /// <summary>The scale factor: the longest of the transformed unit axes.</summary>
        public double GetScale()
        {
            double[] v = V;
            return Enumerable.Range(0, 3).Max(c => new Vector3d(v[c], v[4 + c], v[8 + c]).Length);
        }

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

        /// <summary>The axes (the columns) of the coordinate system the matrix maps to.</summary>
        public CoordinateSystem3d CoordinateSystem3d
        {
            get
            {
                double[] v = V;
                return new CoordinateSystem3d(new Vector3d(v[0], v[4], v[8]), new Vector3d(v[1], v[5], v[9]), new Vector3d(v[2], v[6], v[10]));
            }
        }

        private static Matrix3d FromAxes(Point3d o, Vector3d x, Vector3d y, Vector3d z)
        {
            return new Matrix3d(new double[] { x.X, y.X, z.X, o.X, x.Y, y.Y, z.Y, o.Y, x.Z, y.Z, z.Z, o.Z, 0, 0, 0, 1 });
        }

        /// <summary>Maps the first coordinate system (origin and axes) onto the second.</summary>
        public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
                                                     Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
        {
            return FromAxes(toOrigin, toXAxis, toYAxis, toZAxis) * FromAxes(fromOrigin, fromXAxis, fromYAxis, fromZAxis).Inverse();
        }

        /// <summary>
        /// From the coordinates of the plane through the origin with this normal to world
        /// coordinates; the plane's X axis by the arbitrary axis rule of the DXF format.
        /// </summary>
        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            Vector3d z = normal.GetNormal();
            Vector3d x = (Math.Abs(z.X) < 1.0 / 64 && Math.Abs(z.Y) < 1.0 / 64 ? Vector3d.YAxis.CrossProduct(z) : Vector3d.ZAxis.CrossProduct(z)).GetNormal();
            return FromAxes(Point3d.Origin, x, z.CrossProduct(x), z);
        }

        public static Matrix3d WorldToPlane(Vector3d normal) { return PlaneToWorld(normal).Inverse(); }

        public static bool operator ==(Matrix3d a, Matrix3d b) { return a.V.SequenceEqual(b.V); }
        public static bool operator !=(Matrix3d a, Matrix3d b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Matrix3d && (Matrix3d)obj == this; }
        public override int GetHashCode() { return V.Aggregate(0, (h, d) => h * 31 + d.GetHashCode()); }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] x = a.V, y = b.V, r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
            return new Matrix3d(r);
        }

        public static Point3d operator *(Matrix3d m, Point3d p) { return p.TransformBy(m); }
        public static Vector3d operator *(Matrix3d m, Vector3d v) { return v.TransformBy(m); }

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

    public struct CoordinateSystem3d
    {
        internal CoordinateSystem3d(Vector3d xAxis, Vector3d yAxis, Vector3d zAxis) : this(Point3d.Origin, xAxis, yAxis, zAxis) { }
        internal CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis, Vector3d zAxis) { Origin = origin; Xaxis = xAxis; Yaxis = yAxis; Zaxis = zAxis; }
        public Point3d Origin { get; }
        public Vector3d Xaxis { get; }
        public Vector3d Yaxis { get; }
        public Vector3d Zaxis { get; }
    }

    public class Point3dCollection : IEnumerable
    {
        private readonly List<Point3d> m_items = new List<Point3d>();
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) { m_items.AddRange(points); }
        public int Count { get { return m_items.Count; } }
        public Point3d this[int index] { get { return m_items[index]; } }
        public int Add(Point3d p) { m_items.Add(p); return m_items.Count - 1; }
        public void RemoveAt(int index) { m_items.RemoveAt(index); }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class Point2dCollection : IEnumerable
    {
        private readonly List<Point2d> m_items = new List<Point2d>();
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }
}
