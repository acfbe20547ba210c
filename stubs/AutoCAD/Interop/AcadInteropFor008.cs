// Stand-in for AutoCAD's automation (COM) entity types that melrorio_acad (008) uses
// (Autodesk.AutoCAD.Interop.Common), not the real AutoCAD: DBObject.AcadObject gives one of
// these for each database object, so callers can tell entity kinds by interface.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Interop
{
    /// <summary>Zooms of the active drawing (its editor's current view).</summary>
    public partial class AcadApplication
    {
        /// <summary>The view shows all model space entities that have extents.</summary>
        public void ZoomExtents()
        {
            var doc = ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var ms = (BlockTableRecord)((BlockTable)doc.Database.BlockTableId.Target)[BlockTableRecord.ModelSpace].Target;
            var ext = new Extents3d();
            foreach (Entity e in ms.Entities) foreach (Point3d p in e.ExtentPoints()) ext.AddPoint(p);
            if (!ext.IsEmpty) ZoomWindow(ext.MinPoint.ToArray(), ext.MaxPoint.ToArray());
        }

        /// <summary>The view shows the window between two corners given as arrays of coordinates.</summary>
        public void ZoomWindow(object lowerLeft, object upperRight)
        {
            double[] a = (double[])lowerLeft, b = (double[])upperRight;
            var view = new ViewTableRecord();
            view.CenterPoint = new Point2d((a[0] + b[0]) / 2, (a[1] + b[1]) / 2);
            view.Width = System.Math.Abs(b[0] - a[0]);
            view.Height = System.Math.Abs(b[1] - a[1]);
            ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.SetCurrentView(view);
        }
    }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    public interface IAcadText : IAcadEntity { }
    public interface IAcadBlockReference : IAcadEntity { }
    internal class AcadBlockReferenceWrapper : IAcadBlockReference { }

    /// <summary>The automation object of an entity (IAcadEntity is in AcadInterop.cs).</summary>
    internal class AcadEntityWrapper : IAcadEntity { }

    internal class AcadTextWrapper : IAcadText { }

    internal static class AcadObjectFactory
    {
        /// <summary>Text (not attributes), block references, other entities, other objects.</summary>
        internal static object Create(DBObject o)
        {
            if (o is DBText && !(o is AttributeText)) return new AcadTextWrapper();
            if (o is BlockReference) return new AcadBlockReferenceWrapper();
            if (o is Entity) return new AcadEntityWrapper();
            return new object();
        }
    }
}
