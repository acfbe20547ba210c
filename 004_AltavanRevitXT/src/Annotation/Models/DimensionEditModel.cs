using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Annotation.Models
{
    /// <summary>
    /// A dimension being edited: its line and the references it measures to, in order along the line.
    /// </summary>
    internal class DimensionEditModel
    {
        public Element RvtElement { get; set; }

        public ReferenceArray References { get; private set; }

        public DimensionEditModel(Element element)
        {
            RvtElement = element;
            References = new ReferenceArray();
            foreach (Reference reference in ((Dimension)element).References)
            {
                References.Append(reference);
            }
        }

        public Line GetDimensionLine()
        {
            return ((Dimension)RvtElement).Curve as Line;
        }

        /// <summary>
        /// A picked reference that the dimension already measures to (the same element at the same place along
        /// the line) is taken off; any other is added. The references are then ordered along the line.
        /// </summary>
        public void UpdateDimension(List<Reference> picked)
        {
            var references = References.Cast<Reference>().ToList();
            foreach (var reference in picked)
            {
                var same = references.FirstOrDefault(r => r.ElementId == reference.ElementId && System.Math.Abs(Position(r) - Position(reference)) < 1e-6);
                if (same != null)
                    references.Remove(same);
                else
                    references.Add(reference);
            }

            References = new ReferenceArray();
            foreach (var reference in references.OrderBy(Position))
            {
                References.Append(reference);
            }
        }

        /// <summary>
        /// How far along the dimension line a reference lies: a face by its origin, a line by its start point.
        /// </summary>
        private double Position(Reference reference)
        {
            var line = GetDimensionLine();
            var geometry = RvtElement.Document.GetElement(reference.ElementId).GetGeometryObjectFromReference(reference);
            var point = geometry is PlanarFace face ? face.Origin : ((Curve)geometry).GetEndPoint(0);
            return (point - line.Origin).DotProduct(line.Direction);
        }
    }
}
