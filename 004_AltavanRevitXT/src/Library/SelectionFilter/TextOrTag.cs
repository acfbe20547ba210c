using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;

namespace Altavan.RevitXT.Library.SelectionFilter
{
    /// <summary>
    /// TextOrTag
    /// </summary>
    internal class TextOrTag : ISelectionFilter
    {
        /// <summary>
        /// The AllowElement
        /// </summary>
        /// <param name="element">The <see cref="Element"/></param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool AllowElement(Element element)
        {
            // Accepts text notes, any other text element, and area, room, space and independent
            // tags; any other element, or null, is rejected.
            var txtElem1 = element as TextNote;
            var txtElem2 = element as TextElement;
            var areaTag = element as AreaTag;
            var indepTag = element as IndependentTag;
            var spaceTag = element as SpaceTag;
            var roomTag = element as RoomTag;

            // One match among the six types is enough to accept the element.
            return (txtElem1 != null) || (txtElem2 != null)  || (areaTag != null) || (roomTag != null) || (indepTag != null) || (spaceTag != null);
        }

        /// <summary>
        /// The AllowReference
        /// </summary>
        /// <param name="refer">The <see cref="Reference"/></param>
        /// <param name="point">The <see cref="XYZ"/></param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool AllowReference(Reference refer, XYZ point)
        {
            // References are never accepted.
            return false;
        }


    }
}
