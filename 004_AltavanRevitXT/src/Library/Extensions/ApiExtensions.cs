using Autodesk.Revit.DB;
using Altavan.Library.Extensions;

namespace Altavan.RevitXT.Library.Extensions
{
    /// <summary>
    /// ApiExtensions
    /// </summary>
    internal static class ApiExtensions
    {
        /// <summary>
        /// GetObjectType
        /// </summary>
        /// <param name="element">The <see cref="Element"/></param>
        /// <returns>
        /// The <see cref="ElementType"/>
        /// </returns>
        public static ElementType GetObjectType(this Element element)
        {
            // Elements without a type, whose type id is invalid, return null without a lookup.
            if (element.GetTypeId() != ElementId.InvalidElementId)
            {
                return Selection.GetById(element.Document, element.GetTypeId()) as ElementType;
            }

            return null;
        }

        /// <summary>
        /// GetCreatedPhaseId
        /// </summary>
        /// <param name="element">The <see cref="Element"/></param>
        /// <param name="doc">The <see cref="Document"/></param>
        /// <returns>
        /// The <see cref="Phase"/>.
        /// </returns>
        public static Phase GetCreatedPhaseId(this Element element, Document doc)
        {
            // The document comes from the caller rather than element.Document.
            return Selection.GetById(doc, element.CreatedPhaseId) as Phase;
        }

        /// <summary>
        /// GetDemolishedPhaseId
        /// </summary>
        /// <param name="element">The <see cref="Element"/></param>
        /// <param name="doc">The <see cref="Document"/></param>
        /// <returns>
        /// The <see cref="Phase"/>.
        /// </returns>
        public static Phase GetDemolishedPhaseId(this Element element, Document doc)
        {
            return Selection.GetById(doc, element.DemolishedPhaseId) as Phase;
        }

        /// <summary>
        /// CreateNewViewport
        /// </summary>
        /// <param name="nsh">The <see cref="ViewSheet"/></param>
        /// <param name="view">The <see cref="View"/></param>
        /// <param name="insertion">The <see cref="XYZ"/></param>
        /// <returns>
        /// The <see cref="Element"/>.
        /// </returns>
        public static Element CreateNewViewport(this ViewSheet nsh, Autodesk.Revit.DB.View view, XYZ insertion)
        {
            return Autodesk.Revit.DB.Viewport.Create(view.Document, nsh.Id, view.Id, insertion);
        }

        /// <summary>
        /// GetViewport
        /// </summary>
        /// <param name="sheet">The <see cref="ViewSheet"/></param>
        /// <param name="doc">The <see cref="Document"/></param>
        /// <param name="viewName">The <see cref="string"/></param>
        /// <returns>
        /// The <see cref="Element"/>.
        /// </returns>
        public static Element GetViewport(this ViewSheet sheet, Document doc, string viewName)
        {
            // A sheet with no sheet number parameter yields null.
            Parameter param = sheet.get_Parameter(BuiltInParameter.SHEET_NUMBER);
            if (param == null) return null;
            string sheetNumber = param.ParseParameter(doc);
            // Checks every viewport in the model and returns the first that has a box in this
            // sheet, has the same sheet number and shows a view with the given name.
            foreach (Element elem in Selection.GetFromModel(doc, BuiltInCategory.OST_Viewports))
            {
                // Viewports with no bounding box in this sheet are skipped.
                BoundingBoxXYZ bb = elem.get_BoundingBox(sheet);
                Parameter sheetParam = elem.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER);
                Parameter viewParam = elem.get_Parameter(BuiltInParameter.VIEW_NAME);
                if (sheetParam != null && bb != null && sheetNumber.IsEqualTo(sheetParam.ParseParameter(doc)) && viewParam.ParseParameter(doc).IsEqualTo(viewName))
                {
                    return elem;
                }
            }
            return null;
        }

        /// <summary>
        /// CreateScheduleInstance
        /// </summary>
        /// <param name="sh">The <see cref="ViewSheet"/></param>
        /// <param name="inst">The <see cref="ViewSchedule"/></param>
        /// <param name="point">The <see cref="XYZ"/></param>
        /// <returns>
        /// The <see cref="Element"/>.
        /// </returns>
        public static Element CreateScheduleInstance(this ViewSheet sh, Autodesk.Revit.DB.ViewSchedule inst, XYZ point)
        {
            return Autodesk.Revit.DB.ScheduleSheetInstance.Create(
                sh.Document, sh.Id, inst.Id, point);
        }

        /// <summary>
        /// CreateViewport
        /// </summary>
        /// <param name="sh">The <see cref="ViewSheet"/></param>
        /// <param name="v3">The <see cref="Element"/></param>
        /// <param name="point">The <see cref="XYZ"/></param>
        /// <returns>
        /// The <see cref="Element"/>.
        /// </returns>
        public static Element CreateViewport(this ViewSheet sh, Element v3, XYZ point)
        {
            return Autodesk.Revit.DB.Viewport.Create(sh.Document, sh.Id, v3.Id, point);
        }

        /// <summary>
        /// GetDetailNumber
        /// </summary>
        /// <param name="view">The <see cref="Autodesk.Revit.DB.View"/></param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetDetailNumber(this Autodesk.Revit.DB.View view)
        {
            // Returns an empty string when the view has no detail number parameter.
            Parameter param = view.get_Parameter(BuiltInParameter.VIEW_DETAIL_NUMBER);
            if (param != null)
            {
                return param.AsString();
            }

            return string.Empty;
        }

        /// <summary>
        /// GetSheetNumber
        /// </summary>
        /// <param name="view">The <see cref="Autodesk.Revit.DB.View"/></param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetSheetNumber(this Autodesk.Revit.DB.View view)
        {
            // Returns an empty string when the view has no sheet number parameter.
            Parameter param = view.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER);
            if (param != null)
            {
                return param.AsString();
            }

            return string.Empty;
        }
    }
}
