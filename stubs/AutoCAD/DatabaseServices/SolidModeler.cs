// Stand-in for AutoCAD's other modeler entities (Autodesk.AutoCAD.DatabaseServices), not the real
// AutoCAD: a region is the polygons it was made of (a solid's section); an ACIS body and a
// surface carry no geometry here (the stand-in's drawings hold solids); AcisOut writes entities
// in the drawing file's entity shape (see Database.cs) and AcisIn reads them back. Solid (the 2D
// solid) and SectionView (AutoCAD's section view object) are imported by name, nothing is called.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Newtonsoft.Json.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Region : Entity
    {
        internal List<Point3d[]> m_loops = new List<Point3d[]>();

        /// <summary>Unite (the one operation here): the other region's polygons join this one, which it leaves empty.</summary>
        public void BooleanOperation(BooleanOperationType operation, Region otherRegion)
        {
            Modify();
            m_loops = m_loops.Concat(otherRegion.m_loops).ToList();
            otherRegion.Modify();
            otherRegion.m_loops = new List<Point3d[]>();
        }

        internal override void Transform(Matrix3d m) { m_loops = m_loops.Select(l => l.Select(p => p.TransformBy(m)).ToArray()).ToList(); }
        internal override IEnumerable<Point3d> ExtentPoints() { return m_loops.SelectMany(l => l).ToList(); }

        public override bool WorldDraw(WorldDraw wd)
        {
            foreach (Point3d[] l in m_loops) wd.Geometry.Polygon(new Point3dCollection(l));
            return true;
        }
    }

    public class Body : Entity
    {
        /// <summary>Writes the entities to the file, in the drawing file's entity shape.</summary>
        public static void AcisOut(string fileName, DBObjectCollection entities)
        {
            File.WriteAllText(fileName, new JArray(entities.Cast<Entity>().Select(e => (JToken)DrawingWriter.WriteEntity(e))).ToString());
        }

        /// <summary>The entities of a file that AcisOut wrote, in no database.</summary>
        public static DBObjectCollection AcisIn(string fileName)
        {
            var db = new Database(true, true);
            new DrawingReader(db).Read(new JObject { ["entities"] = JArray.Parse(File.ReadAllText(fileName)) });
            var result = new DBObjectCollection();
            foreach (Entity e in db.Block(BlockTableRecord.ModelSpace).Entities) result.Add(e.GetTransformedCopy(Matrix3d.Identity));
            return result;
        }
    }

    public class Surface : Entity
    {
        /// <summary>Cuts the surface by the plane; a surface here has no geometry, so there is nothing to cut off.</summary>
        public Surface[] SliceByPlane(Plane slicePlane) { return new Surface[0]; }
    }

    public class Solid : Entity { }
    public class SectionView : DBObject { }
}
