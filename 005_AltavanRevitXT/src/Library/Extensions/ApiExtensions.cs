/*
 * Adds extension methods on Revit elements, views and sheets. They resolve an element's type and
 * phases, place views and schedules on sheets, find a placed viewport by sheet number and view
 * name, and read a view's detail and sheet number parameters. Lookups go through the Selection
 * helper and the ParseParameter and IsEqualTo extensions. The create methods call the Revit
 * Viewport and ScheduleSheetInstance factories, which change the model and so need an open
 * transaction.
 */
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Library.Extensions
{
    internal static class ApiExtensions
    {
        public static ElementType GetObjectType(this Element element)
        {
            // Elements without a type report InvalidElementId here, and they return null before
            // any lookup is made.
            if (element.GetTypeId() == ElementId.InvalidElementId)
                return null;
            return Selection.GetById(element.Document, element.GetTypeId()) as ElementType;
        }

        public static Phase GetCreatedPhaseId(this Element element, Document doc)
        {
            // The as cast turns anything that is not a Phase, including a null result, into null.
            return Selection.GetById(doc, element.CreatedPhaseId) as Phase;
        }

        public static Phase GetDemolishedPhaseId(this Element element, Document doc)
        {
            return Selection.GetById(doc, element.DemolishedPhaseId) as Phase;
        }

        public static Element CreateNewViewport(this ViewSheet nsh, View view, XYZ insertion)
        {
            var application = view.Document;
            var sheetId = nsh.Id;
            var view3DId = view.Id;
            return Viewport.Create(application, sheetId, view3DId, insertion);
        }

        public static Element GetViewport(this ViewSheet sheet, Document doc, string viewName)
        {
            // A sheet without a SHEET_NUMBER parameter returns null before the viewport scan.
            var sheetNumberParam = sheet.get_Parameter(BuiltInParameter.SHEET_NUMBER);
            if (sheetNumberParam == null) return null;
            var sheetNumber = sheetNumberParam.ParseParameter(doc);

            var viewports = Selection.GetFromModel(doc, BuiltInCategory.OST_Viewports);
            foreach (var viewport in viewports)
            {
                var boundingBox = viewport.get_BoundingBox(sheet);
                var vpSheetNumberParam = viewport.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER);
                var vpViewNameParam = viewport.get_Parameter(BuiltInParameter.VIEWPORT_VIEW_NAME);

                // A viewport matches only when it has a bounding box in this sheet, its sheet
                // number equals the sheet's and its view name equals viewName; the first match
                // found is returned.
                if (vpSheetNumberParam != null && boundingBox != null && sheetNumber.IsEqualTo(vpSheetNumberParam.ParseParameter(doc))
                    && vpViewNameParam.ParseParameter(doc).IsEqualTo(viewName))
                    return viewport;
            }
            return null;
        }

        public static Element CreateScheduleInstance(this ViewSheet sh, ViewSchedule inst, XYZ point)
        {
            var application = sh.Document;
            var sheetId = sh.Id;
            var instanceId = inst.Id;
            var pointsheet = point;
            var viewinstance = ScheduleSheetInstance.Create(application, sheetId, instanceId, pointsheet);
            return viewinstance;
        }

        public static Element CreateViewport(this ViewSheet sh, Element v3, XYZ point)
        {
            var application = sh.Document;
            var sheetId = sh.Id;
            var view3DId = v3.Id;
            var pointsheet = point;
            var viewinstance = Viewport.Create(application, sheetId, view3DId, pointsheet);
            return viewinstance;
        }

        public static string GetDetailNumber(this View view)
        {
            var p = view.get_Parameter(BuiltInParameter.VIEW_DETAIL_NUMBER);
            if (p != null)
                return p.AsString();
            // A view without the parameter gives an empty string rather than null.
            return string.Empty;
        }

        public static string GetSheetNumber(this View view)
        {
            var p = view.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER);
            if (p != null)
                return p.AsString();
            return string.Empty;
        }
    }
}
