using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// Sizes and middles of elements' boxes in the active view.
    /// </summary>
    public static class Math
    {
        public static double GetWidth(Document doc, Element element)
        {
            var box = element.get_BoundingBox(doc.ActiveView);
            return box.Max.X - box.Min.X;
        }

        public static double GetHeight(Document doc, Element element)
        {
            var box = element.get_BoundingBox(doc.ActiveView);
            return box.Max.Y - box.Min.Y;
        }

        public static XYZ GetMidPoint(BoundingBoxXYZ box)
        {
            return (box.Min + box.Max) * 0.5;
        }
    }
}
