using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library.Data;

namespace Altavan.RevitXT.Library.Extensions
{
    using View = Autodesk.Revit.DB.View; // the namespace Altavan.RevitXT.View would be found first

    internal static class RevitExtensions
    {
        /// <summary>
        /// A parameter with a value; for text, a non-empty one.
        /// </summary>
        public static bool ParamHasValue(this Parameter p)
        {
            return p.HasValue && (p.StorageType != StorageType.String || !string.IsNullOrEmpty(p.AsString()));
        }

        public static Element GetById(this Document doc, ElementId id) => doc.GetElement(id);

        public static System.Collections.Generic.List<Element> GetById(this Document doc, ElementId[] ids) => ids.Select(doc.GetElement).Where(e => e != null).ToList();

        public static Element GetElementFromDocument(this Document doc, ElementId id) => doc.GetElement(id);

        public static System.Collections.Generic.List<Element> GetElements(this Autodesk.Revit.UI.Selection.Selection selection, Document doc) => selection.GetElementIds().Select(doc.GetElement).Where(e => e != null).ToList();

        public static Level GetLevel(this Element element) => element.Document.GetElement(element.LevelId) as Level;

        /// <summary>
        /// The level's elevation above the project base point.
        /// </summary>
        public static double GetRelativeElevation(this Level level) => level.ProjectElevation;

        /// <summary>
        /// The point relative to the project base point.
        /// </summary>
        public static XYZ ToProjectCoordinates(this XYZ p, UIDocument uidoc) => p - BasePointPosition(uidoc.Document, false);

        /// <summary>
        /// The point relative to the survey point.
        /// </summary>
        public static XYZ ToSharedCoordinates(this XYZ p, UIDocument uidoc) => p - BasePointPosition(uidoc.Document, true);

        /// <summary>
        /// The built-in category the category is, or INVALID for one of the document's own (an imported file's, a subcategory added by the user).
        /// </summary>
        public static BuiltInCategory ToBuiltinCategory(this Category category)
        {
            var bic = (BuiltInCategory)category.Id.IntegerValue;
            return Enum.IsDefined(typeof(BuiltInCategory), bic) ? bic : BuiltInCategory.INVALID;
        }

        /// <summary>
        /// Shows or hides the category in the view, inside the open transaction, and redraws the active view.
        /// </summary>
        public static void ToggleCategory(this View view, UIDocument uidoc, CategoryData2 category, bool visible)
        {
            view.SetCategoryHidden(category.CategoryObj.Id, !visible);
            uidoc.RefreshActiveView();
        }

        static XYZ BasePointPosition(Document doc, bool shared)
        {
            var bp = new FilteredElementCollector(doc).OfClass(typeof(BasePoint)).Cast<BasePoint>().FirstOrDefault(b => b.IsShared == shared);
            return bp?.Position ?? XYZ.Zero;
        }
    }
}
