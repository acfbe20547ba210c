using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// Planes, and model and detail lines made in the document (inside the open transaction).
    /// </summary>
    public static class Geometry
    {
        public static Plane CreatePlane(Document doc, XYZ normal, XYZ origin) => Plane.CreateByNormalAndOrigin(normal, origin);

        /// <summary>
        /// A model line on the sketch plane through its start, facing the active view.
        /// </summary>
        public static ModelCurve CreateModelLine(Document doc, Line line) => doc.Create.NewModelCurve(line, SketchPlaneAt(doc, line.GetEndPoint(0)));

        public static ModelCurve CreateModelLine(Document doc, XYZ start, XYZ end) => CreateModelLine(doc, Line.CreateBound(start, end));

        public static ModelCurve CreateModelArc(Document doc, Arc arc) => doc.Create.NewModelCurve(arc, SketchPlaneAt(doc, arc.GetEndPoint(0)));

        static SketchPlane SketchPlaneAt(Document doc, XYZ point) => SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(doc.ActiveView.ViewDirection, point));

        /// <summary>
        /// A detail line in the active view.
        /// </summary>
        public static DetailCurve CreateDetailLine(Document doc, XYZ start, XYZ end) => doc.Create.NewDetailCurve(doc.ActiveView, Line.CreateBound(start, end));

        /// <summary>
        /// A copy of the element moved by the translation.
        /// </summary>
        public static Element Copy(Document doc, Element element, XYZ translation)
        {
            foreach (var id in ElementTransformUtils.CopyElement(doc, element.Id, translation))
                return doc.GetElement(id);
            return null;
        }
    }
}
