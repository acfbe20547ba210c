/*
 * Selection filter that passes whole elements by comparing their category with the one given at
 * construction; references are never allowed.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Altavan.RevitXT.Library.SelectionFilter
{
    /// <summary>
    /// CategoryPickFilter
    /// </summary>
    internal class CategoryPickFilter : ISelectionFilter
    {
        private Category _category;

        public CategoryPickFilter(Category category)
        {
            _category = category;

        }

        public bool AllowElement(Element e)
        {
            // A null stored category, a null element or an element without a category is rejected.
            if (_category != null && e != null && e.Category != null)
            {
                return e.Category.Id.IntegerValue.Equals(_category.GetHashCode());
            }

            return false;
        }

        public bool AllowReference(Reference r, XYZ p)
        {
            return false;
        }
    }
}
