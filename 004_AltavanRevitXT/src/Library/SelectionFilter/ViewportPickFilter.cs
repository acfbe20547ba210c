/*
 * Selection filter that accepts elements in the viewport category, resolved once at construction,
 * only when they also carry a viewport view-name parameter; references are refused.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Altavan.RevitXT.Library.Extensions;
using System.Collections.Generic;

namespace Altavan.RevitXT.Library.SelectionFilter
{
    /// <summary>
    /// ViewportPickFilter
    /// </summary>
    internal class ViewportPickFilter : ISelectionFilter
    {
        private UIDocument _uidoc;
        private List<Category> _categories = new List<Category>();
        public ViewportPickFilter(UIDocument uidoc)
        {
            _uidoc = uidoc;
            _categories.Add(BuiltInCategory.OST_Viewports.ToCategory(uidoc));
        }

        public bool AllowElement(Element e)
        {
            foreach (Category c in _categories)
            {
                // An element must match the category by id hash code and also have the
                // VIEWPORT_VIEW_NAME parameter; if that parameter is missing, the element is
                // rejected even though it is in the category.
                if (e.Category != null && e.Category.Id != null && c.Id.GetHashCode().Equals(e.Category.Id.GetHashCode()))
                    if (e.get_Parameter(BuiltInParameter.VIEWPORT_VIEW_NAME) != null)
                        return true;
            }
            return false;
        }

        public bool AllowReference(Reference r, XYZ p)
        {
            return false;
        }
    }
}
