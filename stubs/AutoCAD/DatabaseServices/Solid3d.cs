// Stand-in for AutoCAD's solid modeler (Autodesk.AutoCAD.DatabaseServices.Solid3d), not the real
// AutoCAD: the modeler is not rebuilt. A solid is a box (CreateBox, moved by TransformBy); a union
// keeps the boxes it unites (overlaps are not merged, volumes add up). A section is the polygon
// where the plane cuts each box; a slice keeps the part of each box on the side the plane's
// normal points to, for a plane that misses a box or is parallel to two of its faces (else
// eNotImplemented: the cut part of a box would be no box).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum BooleanOperationType { BoolUnite = 0 }

    public struct Solid3dMassProperties
    {
        internal Solid3dMassProperties(double volume, Point3d centroid) { Volume = volume; Centroid = centroid; }
        public double Volume { get; }
        public Point3d Centroid { get; }
    }

    /// <summary>A box: its lengths along X, Y and Z, centred on the origin, and the transformation that places it.</summary>
    internal struct Box
    {
        internal Box(Vector3d size, Matrix3d place) { Size = size; Place = place; }
        internal Vector3d Size { get; }
        internal Matrix3d Place { get; }

        internal Point3d At(double x, double y, double z) { return new Point3d(x * Size.X, y * Size.Y, z * Size.Z).TransformBy(Place); }
        internal Point3d[] Corners { get { Box b = this; return Enumerable.Range(0, 8).Select(i => b.At((i & 1) - 0.5, (i >> 1 & 1) - 0.5, (i >> 2) - 0.5)).ToArray(); } }

        internal double Volume
        {
            get
            {
                Point3d o = At(-0.5, -0.5, -0.5);
                return Math.Abs(o.GetVectorTo(At(0.5, -0.5, -0.5)).DotProduct(o.GetVectorTo(At(-0.5, 0.5, -0.5)).CrossProduct(o.GetVectorTo(At(-0.5, -0.5, 0.5)))));
            }
        }

        /// <summary>The twelve edges: end points and the outward normals of the two faces that meet there.</summary>
        internal IEnumerable<Tuple<Point3d, Point3d, Vector3d, Vector3d>> Edges()
        {
            for (int a = 0; a < 3; a++)
                for (int s = 0; s < 4; s++)
                {
                    int b = (a + 1) % 3, c = (a + 2) % 3;
                    double sb = (s & 1) == 0 ? -1 : 1, sc = (s & 2) == 0 ? -1 : 1;
                    var from = new double[3];
                    from[a] = -0.5; from[b] = sb / 2; from[c] = sc / 2;
                    var to = (double[])from.Clone();
                    to[a] = 0.5;
                    yield return Tuple.Create(At(from[0], from[1], from[2]), At(to[0], to[1], to[2]), Normal(b, sb), Normal(c, sc));
                }
        }

        private Vector3d Normal(int axis, double sign)
        {
            return new Vector3d(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0).TransformBy(Place).GetNormal();
        }

        private static double Side(Plane plane, Point3d p) { return plane.Origin.GetVectorTo(p).DotProduct(plane.Normal.GetNormal()); }

        /// <summary>The polygon where the plane cuts the box, in order round it; null where it misses.</summary>
        internal Point3d[] Section(Plane plane)
        {
            var pts = new List<Point3d>();
            foreach (var e in Edges())
            {
                double d1 = Side(plane, e.Item1), d2 = Side(plane, e.Item2);
                if ((d1 > 1e-9 && d2 > 1e-9) || (d1 < -1e-9 && d2 < -1e-9) || (Math.Abs(d1) <= 1e-9 && Math.Abs(d2) <= 1e-9)) continue;
                Point3d p = Math.Abs(d1 - d2) < 1e-12 ? e.Item1 : e.Item1 + (d1 / (d1 - d2)) * e.Item1.GetVectorTo(e.Item2);
                if (!pts.Any(q => q.DistanceTo(p) < 1e-9)) pts.Add(p);
            }
            if (pts.Count < 3) return null;
            var c = new Point3d(pts.Average(p => p.X), pts.Average(p => p.Y), pts.Average(p => p.Z));
            Vector3d u, v;
            plane.Axes(out u, out v);
            return pts.OrderBy(p => Math.Atan2(c.GetVectorTo(p).DotProduct(v), c.GetVectorTo(p).DotProduct(u))).ToArray();
        }

        /// <summary>The part on the side the plane's normal points to: the box, a shorter box, or null.</summary>
        internal Box? Slice(Plane plane)
        {
            double[] d = Corners.Select(p => Side(plane, p)).ToArray();
            if (d.All(x => x >= -1e-9)) return this;
            if (d.All(x => x <= 1e-9)) return null;
            Matrix3d inv = Place.Inverse();
            Point3d o = plane.Origin.TransformBy(inv);
            Vector3d n = plane.Normal.TransformBy(inv);
            double[] nl = { n.X * Size.X, n.Y * Size.Y, n.Z * Size.Z }, ol = { o.X / Size.X, o.Y / Size.Y, o.Z / Size.Z };
            int a = Array.FindIndex(nl, x => Math.Abs(x) > 1e-9);
            if (nl.Count(x => Math.Abs(x) > 1e-9) != 1) throw new NotSupportedException("eNotImplemented: the stand-in's box is sliced only parallel to its faces");
            double lo = nl[a] > 0 ? ol[a] : -0.5, hi = nl[a] > 0 ? 0.5 : ol[a];
            var size = new double[] { Size.X, Size.Y, Size.Z };
            var shift = new double[3];
            shift[a] = (lo + hi) / 2 * size[a];
            size[a] *= hi - lo;
            return new Box(new Vector3d(size[0], size[1], size[2]), Place * Matrix3d.Displacement(new Vector3d(shift[0], shift[1], shift[2])));
        }
    }

    public class Solid3d : Entity
    {
        internal List<Box> m_boxes = new List<Box>();

        public Solid3d() { }

        /// <summary>Makes the solid a box of these lengths along X, Y and Z, centred on the origin.</summary>
        public void CreateBox(double lengthAlongX, double lengthAlongY, double lengthAlongZ)
        {
            if (lengthAlongX <= 0 || lengthAlongY <= 0 || lengthAlongZ <= 0) throw new ArgumentException("eInvalidInput: box lengths");
            Modify();
            m_boxes = new List<Box> { new Box(new Vector3d(lengthAlongX, lengthAlongY, lengthAlongZ), Matrix3d.Identity) };
        }

        /// <summary>The edges of the boxes: their end points and the outward normals of the two faces that meet there.</summary>
        internal IEnumerable<Tuple<Point3d, Point3d, Vector3d, Vector3d>> Edges() { return m_boxes.SelectMany(b => b.Edges()).ToList(); }

        public Solid3dMassProperties MassProperties
        {
            get
            {
                double v = m_boxes.Sum(b => b.Volume);
                Point3d c = Point3d.Origin;
                foreach (Box b in m_boxes) c += (b.Volume / v) * b.At(0, 0, 0).GetAsVector();
                return new Solid3dMassProperties(v, c);
            }
        }

        /// <summary>Unite (the one operation here): the other solid's boxes join this one, which it leaves empty.</summary>
        public void BooleanOperation(BooleanOperationType operation, Solid3d solid)
        {
            Modify();
            m_boxes = m_boxes.Concat(solid.m_boxes).ToList();
            solid.Modify();
            solid.m_boxes = new List<Box>();
        }

        /// <summary>The region where the plane cuts the solid; eInvalidInput where it misses.</summary>
        public Region GetSection(Plane plane)
        {
            var loops = m_boxes.Select(b => b.Section(plane)).Where(l => l != null).ToList();
            if (loops.Count == 0) throw new InvalidOperationException("eInvalidInput: the plane misses the solid");
            return new Region { m_loops = loops };
        }

        /// <summary>Keeps the part on the side the plane's normal points to.</summary>
        public void Slice(Plane plane) { Slice(plane, false); }

        /// <summary>Keeps the part on the side the plane's normal points to; with getNegHalfToo the other part is returned.</summary>
        public Solid3d Slice(Plane plane, bool getNegHalfToo)
        {
            Modify();
            var neg = new Plane(plane.Origin, -plane.Normal);
            var other = getNegHalfToo ? new Solid3d { m_boxes = m_boxes.Select(b => b.Slice(neg)).Where(b => b != null).Select(b => b.Value).ToList() } : null;
            m_boxes = m_boxes.Select(b => b.Slice(plane)).Where(b => b != null).Select(b => b.Value).ToList();
            return other;
        }

        internal override void Transform(Matrix3d m) { m_boxes = m_boxes.Select(b => new Box(b.Size, m * b.Place)).ToList(); }
        internal override IEnumerable<Point3d> ExtentPoints() { return m_boxes.SelectMany(b => b.Corners).ToList(); }

        /// <summary>Draws the boxes' edges.</summary>
        public override bool WorldDraw(WorldDraw wd)
        {
            foreach (var e in Edges()) wd.Geometry.WorldLine(e.Item1, e.Item2);
            return true;
        }
    }
}
