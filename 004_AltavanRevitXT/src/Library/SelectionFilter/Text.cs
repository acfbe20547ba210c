using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Altavan.RevitXT.Library.SelectionFilter
{
    /// <summary>
    /// Text
    /// </summary>
    internal class Text : ISelectionFilter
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
            // Both checks are kept, so a TextNote passes and so does any other TextElement.
            var txtElem1 = element as TextNote;
            var txtElem2 = element as TextElement;

            return (txtElem1 != null) || (txtElem2 != null);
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
            // Only whole elements can be picked, never references.
            return false;
        }


    }
}
