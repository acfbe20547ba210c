using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Altavan.RevitXT.Library
{
    using View = Autodesk.Revit.DB.View; // the namespace Altavan.RevitXT.View would be found first

    /// <summary>
    /// The document's views by kind, and what kind a view is (as calls on the view, too).
    /// </summary>
    public static class Views
    {
        static IEnumerable<View> All(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>();

        public static List<View> GetAllViews(Document doc) => All(doc).Where(v => !v.IsTemplate).ToList();

        public static List<View> GetAllViewTemplates(Document doc) => All(doc).Where(v => v.IsTemplate).ToList();

        /// <summary>
        /// The plan views (not templates) by name.
        /// </summary>
        public static Dictionary<string, View> GetPlanViews(Document doc) => ByName(GetAllViews(doc).Where(IsPlanView));

        /// <summary>
        /// The 3D views (not templates) by name.
        /// </summary>
        public static Dictionary<string, View> Get3DViews(Document doc) => ByName(GetAllViews(doc).Where(Is3DView));

        static Dictionary<string, View> ByName(IEnumerable<View> views)
        {
            var byName = new Dictionary<string, View>();
            foreach (var v in views.Where(v => !byName.ContainsKey(v.Name)))
                byName.Add(v.Name, v);
            return byName;
        }

        /// <summary>
        /// The views made for the assembly.
        /// </summary>
        public static List<View> GetAssemblyViews(AssemblyInstance assembly) => GetAllViews(assembly.Document).Where(v => v.AssociatedAssemblyInstanceId == assembly.Id).ToList();

        public static bool IsPlanView(this View view) => view.ViewType == ViewType.FloorPlan || view.ViewType == ViewType.CeilingPlan || view.ViewType == ViewType.EngineeringPlan || view.ViewType == ViewType.AreaPlan;

        public static bool Is3DView(this View view) => view.ViewType == ViewType.ThreeD;

        public static bool IsSectionOrElevation(this View view) => view.ViewType == ViewType.Section || view.ViewType == ViewType.Elevation;

        public static bool IsSheetView(View view) => view.ViewType == ViewType.DrawingSheet;

        /// <summary>
        /// Whether a scope box sets the view's crop region.
        /// </summary>
        public static bool HasScopeBox(View view)
        {
            var p = view.get_Parameter(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP);
            return p != null && p.AsElementId() != ElementId.InvalidElementId;
        }

        /// <summary>
        /// Redraws the active view after a change.
        /// </summary>
        public static void RefreshViews(UIApplication uiapp) => uiapp.ActiveUIDocument.RefreshActiveView();
    }
}
