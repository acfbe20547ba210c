/*
 * Selection filter that passes only whole elements in the room, MEP space or area categories.
 * These categories are resolved from the document once, when the filter is built.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Altavan.RevitXT.Library.Extensions;
using System.Collections.Generic;

namespace Altavan.RevitXT.Library.SelectionFilter
{
    /// <summary>
    /// RoomSpaceAreaPickFilter
    /// </summary>
    internal class RoomSpaceAreaPickFilter : ISelectionFilter
    {
        private UIDocument _uidoc;
        private List<Category> _categories = new List<Category>();
        public RoomSpaceAreaPickFilter(UIDocument uidoc)
        {
            _uidoc = uidoc;
            _categories.Add(BuiltInCategory.OST_Rooms.ToCategory(uidoc));
            _categories.Add(BuiltInCategory.OST_MEPSpaces.ToCategory(uidoc));
            _categories.Add(BuiltInCategory.OST_Areas.ToCategory(uidoc));
        }

        public bool AllowElement(Element e)
        {
            foreach (Category c in _categories)
            {
                // Category ids are compared by their hash codes; an element without a category, or
                // with a null category id, is rejected.
                if (e.Category != null && e.Category.Id != null && c.Id.GetHashCode().Equals(e.Category.Id.GetHashCode()))
                    return true;
            }
            return false;
        }

        public bool AllowReference(Reference r, XYZ p)
        {
            // Returning false here limits picking to whole elements, not faces or edges.
            return false;
        }
    }
}
