using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Altavan.RevitXT.Library.SelectionFilter
{
    /// <summary>
    /// Dimension
    /// </summary>
    internal class Dimension : ISelectionFilter
    {
        /// <summary>
        /// AllowElement
        /// </summary>
        /// <param name="element">The <see cref="Element"/></param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool AllowElement(Element element)
        {
            // Only elements whose runtime type is the Revit API Dimension pass. The full name is
            // needed because this class is also named Dimension.
            return element is Autodesk.Revit.DB.Dimension;
        }

        /// <summary>
        /// AllowReference
        /// </summary>
        /// <param name="refer">The <see cref="Reference"/></param>
        /// <param name="point">The <see cref="XYZ"/></param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool AllowReference(Reference refer, XYZ point)
        {
            // Picking sub-references is turned off; only whole elements can be chosen.
            return false;
        }


    }
}
