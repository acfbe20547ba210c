// Stand-in for AutoCAD's 3D solid (Autodesk.AutoCAD.DatabaseServices.Solid3d), not the real
// AutoCAD: the solid modeler is not rebuilt; a solid is a box, kept as its size and the
// transformation that places it.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Solid3d : Entity
    {
        private Vector3d m_size;
        private Matrix3d m_place = Matrix3d.Identity;

        public Solid3d() { }

        /// <summary>Makes the solid a box of these lengths along X, Y and Z, centred on the origin.</summary>
        public void CreateBox(double lengthAlongX, double lengthAlongY, double lengthAlongZ)
        {
            if (lengthAlongX <= 0 || lengthAlongY <= 0 || lengthAlongZ <= 0) throw new ArgumentException("eInvalidInput: box lengths");
            Modify();
            m_size = new Vector3d(lengthAlongX, lengthAlongY, lengthAlongZ);
            m_place = Matrix3d.Identity;
        }

        /// <summary>
        /// The twelve edges of the box: their end points and the outward normals of the two faces
        /// that meet there. None before CreateBox.
        /// </summary>
        internal IEnumerable<Tuple<Point3d, Point3d, Vector3d, Vector3d>> Edges()
        {
            if (m_size.Length == 0) yield break;
            for (int a = 0; a < 3; a++)
                for (int s = 0; s < 4; s++)
                {
                    int b = (a + 1) % 3, c = (a + 2) % 3;
                    double sb = (s & 1) == 0 ? -1 : 1, sc = (s & 2) == 0 ? -1 : 1;
                    var from = new double[3];
                    from[a] = -0.5; from[b] = sb / 2; from[c] = sc / 2;
                    var to = (double[])from.Clone();
                    to[a] = 0.5;
                    yield return Tuple.Create(Place(from), Place(to), Normal(b, sb), Normal(c, sc));
                }
        }

        private Point3d Place(double[] f) { return new Point3d(f[0] * m_size.X, f[1] * m_size.Y, f[2] * m_size.Z).TransformBy(m_place); }

        private Vector3d Normal(int axis, double sign)
        {
            return new Vector3d(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0).TransformBy(m_place).GetNormal();
        }

        internal override void Transform(Matrix3d m) { m_place = m * m_place; }
        internal override IEnumerable<Point3d> ExtentPoints() { return Edges().SelectMany(e => new[] { e.Item1, e.Item2 }).ToList(); }

        /// <summary>Draws the box's edges.</summary>
        public override bool WorldDraw(WorldDraw wd)
        {
            foreach (var e in Edges()) wd.Geometry.WorldLine(e.Item1, e.Item2);
            return true;
        }
    }
}
