/*
 * Wraps a Revit view or sheet as an editable row: the constructor copies its type, name,
 * description, sheet name, number and scale, discipline, default template and assembly details
 * into properties, and SaveData writes the edited strings back to the view. The
 * LocalizedDisplayName and Browsable attributes decide which properties appear as grid columns.
 * The five-argument constructor first runs the two-argument one, then for a sheet collects the
 * viewports and schedule instances it owns, with their positions. Title block and viewport lookups
 * later use the document and SheetNumber captured here.
 */
#region namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.Library.Forms;
using Altavan.RevitXT.Library.Extensions;

#endregion namespaces

namespace Altavan.RevitXT.Library.Data
{
    using View = Autodesk.Revit.DB.View;

    [Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    public class ViewSheetData
    {
        #region Fields

        private UIApplication _uiapp;
        private Document _doc;
        /// <summary>
        /// _pud stays null unless the five-argument constructor receives one; while it is null, no
        /// viewports are collected.
        /// </summary>
        private ProjectUnitData _pud;

        #endregion Fields

        /// <summary>
        /// These fields hold property names as strings; they are static and writable, not const.
        /// </summary>
        public static string VIEW_TYPE_PROPERTY = "ViewType";
        public static string VIEW_NAME_PROPERTY = "ViewName";
        public static string VIEW_TITLE_PROPERTY = "ViewDescription";
        public static string DISCIPLINE_PROPERTY = "Discipline";
        public static string SHEET_NAME_PROPERTY = "SheetName";
        public static string SHEET_NUMBER_PROPERTY = "SheetNumber";
        public static string SHEET_SCALE_PROPERTY = "SheetScale";
        public static string ASSEMBLY_NAME_PROPERTY = "AssemblyName";
        public static string ASSOCIATED_ASSEMBLY_ID_PROPERTY = "AssociatedAssemblyId";

        [Browsable(false)]
        public View ViewObj { get; set; }

        [ReadOnly(true), LocalizedDisplayName("View Type Column")]
        public string ViewType { get; internal set; }

        [LocalizedDisplayName("View Name Column")]
        public string ViewName { get; set; }

        [LocalizedDisplayName("View Description Column")]
        public string ViewDescription { get; set; }

        [Browsable(false)]
        public string ViewDefaultTemplate { get; internal set; }

        [LocalizedDisplayName("Sheet Discipline Column"), ReadOnly(true)]
        public string Discipline { get; internal set; }

        [LocalizedDisplayName("Sheet Name Column")]
        public string SheetName { get; set; }

        [LocalizedDisplayName("Sheet Number Column")]
        public string SheetNumber { get; set; }

        [LocalizedDisplayName("Sheet Scale Column")]
        public string SheetScale { get; set; }

        [Browsable(false)]
        public bool PlacedOnSheet { get; set; }

        [Browsable(false)]
        public int ViewSortingIndexProperty { get; set; }

        [Browsable(false)]
        public bool IsAssembly { get; set; }

        [Browsable(false)]
        public string AssemblyName { get; set; }

        [Browsable(false)]
        public ElementId AssociatedAssemblyId { get; set; }

        [Browsable(false)]
        public List<ViewportData> ViewPorts { get; set; }

        /// <summary>
        /// This runs after the two-argument constructor, so ViewObj, SheetNumber and SheetName are
        /// already read; positions are gathered only for a sheet when project unit data is given.
        /// </summary>
        public ViewSheetData(UIApplication uiapp, View v, ProjectUnitData pud, List<Element> viewports, List<Element> schedules)
            : this(uiapp, v)
        {
            _pud = pud;
            if (ViewObj.ViewType == Autodesk.Revit.DB.ViewType.DrawingSheet && _pud != null)
            {
                var vs = ViewObj as ViewSheet;
                var outline = vs.get_BoundingBox(null);

                string sheetNumber = vs.ParseParameter(BuiltInParameter.SHEET_NUMBER).ToString();
                // Viewports are matched to this sheet by owner view id, and any without a bounding
                // box in the sheet are skipped.
                foreach (var vp in viewports)
                {
                    var viewport = vp as Viewport;

                    if (vs.Id.IntegerValue == viewport.OwnerViewId.IntegerValue && viewport != null)
                    {
                        var bb = viewport.get_BoundingBox(ViewObj);
                        if (bb != null)
                        {
                            // Alignment uses the box's left edge (minimum X) and top edge (maximum
                            // Y), converted through the project unit data.
                            var alignX = _pud.GetProjectLength(bb.Min.X, bb.Min.X);
                            var alignY = _pud.GetProjectLength(bb.Max.Y, bb.Max.Y);

                            // Each entry carries this sheet's number and name and the sheet
                            // itself.
                            ViewPorts.Add(new ViewportData(viewport) { AlignX = alignX, AlignY = alignY, SheetNumber = SheetNumber, SheetName = SheetName, ParentSheetObj = vs });
                        }
                    }
                }

                // Schedules placed on sheets are collected the same way; items that are not
                // schedule sheet instances fail the cast and are skipped.
                foreach (var schedule in schedules)
                {
                    var si = schedule as ScheduleSheetInstance;
                    if (si != null && vs.Id.IntegerValue == si.OwnerViewId.IntegerValue)
                    {
                        var bb = si.get_BoundingBox(ViewObj);
                        if (bb != null)
                        {
                            var alignX = _pud.GetProjectLength(bb.Min.X, bb.Min.X);
                            var alignY = _pud.GetProjectLength(bb.Max.Y, bb.Max.Y);

                            ViewPorts.Add(new ViewportData(si) { AlignX = alignX, AlignY = alignY, SheetNumber = SheetNumber, SheetName = SheetName, ParentSheetObj = vs });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads every displayed value from the view; any exception is logged and ends reading
        /// early, leaving later properties at their defaults, while ViewPorts is created before the
        /// try so the list exists even when reading fails.
        /// </summary>
        public ViewSheetData(UIApplication uiapp, View v)
        {
            ViewPorts = new List<ViewportData>();
            try
            {
                ViewObj = v;
                _uiapp = uiapp;
                _doc = _uiapp.ActiveUIDocument.Document;

                // The label is built from the ViewType enum name through CamelCaseToString and a "
                // VT" suffix, then passed through _T().
                ViewType = ViewObj.ViewType.ToString().CamelCaseToString().ConcatWith(" VT")._T();

                // ThreeD views get one fixed label in place of the generated one.
                if (ViewObj.ViewType == Autodesk.Revit.DB.ViewType.ThreeD)
                    ViewType = "ThreeD Views"._T();

                ViewName = ViewObj.ViewName;

                ViewDescription = ViewObj.GetParameter(BuiltInParameter.VIEW_DESCRIPTION);

                PlacedOnSheet = false;
                // Sheets read their own name and number parameters; other views read the name and
                // number of the sheet they sit on.
                if (ViewObj.ViewType == Autodesk.Revit.DB.ViewType.DrawingSheet)
                {
                    SheetName = ViewObj.GetParameter(BuiltInParameter.SHEET_NAME);

                    SheetNumber = ViewObj.GetParameter(BuiltInParameter.SHEET_NUMBER);

                    // Sheet scale comes from a project-specific parameter and stays null when the
                    // sheet lacks it.
                    var sheetScale = ALTAVAN_Parameters.ALTAVAN_SHEET_SCALE;
                    var p = ViewObj.get_Parameter(sheetScale);

                    if (p != null)
                        SheetScale = p.AsString();
                }
                else
                {
                    SheetName = ViewObj.GetParameter(BuiltInParameter.VIEWPORT_SHEET_NAME);
                    SheetNumber = ViewObj.GetParameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER);
                    SheetScale = null;

                    // A view counts as placed when either sheet value is non-empty; schedules are
                    // then forced to placed and legends to not placed, whatever those values say.
                    PlacedOnSheet = (SheetName != null && SheetName.Length > 0) || (SheetNumber != null && SheetNumber.Length > 0);
                    if (ViewObj.ViewType == Autodesk.Revit.DB.ViewType.Schedule)
                        PlacedOnSheet = true;
                    else if (ViewObj.ViewType == Autodesk.Revit.DB.ViewType.Legend)
                        PlacedOnSheet = false;

                }
                ViewSortingIndexProperty = v.ViewSortingIndex(true);

                var param = ViewObj.get_Parameter(BuiltInParameter.TEMPLATE_FOR_VIEWPORT_TYPE);
                // The default template is looked up only when the parameter exists and holds a set
                // id (not -1); if the element found is not a view, ViewDefaultTemplate stays null.
                if (param != null && param.AsElementId().IntegerValue != -1)
                {
                    var defaultViewTemplateId = param.AsElementId();
                    if (defaultViewTemplateId != null)
                    {
                        var viewTemplate = Selection.GetById(_uiapp.ActiveUIDocument.Document, defaultViewTemplateId) as View;
                        if (viewTemplate != null)
                            ViewDefaultTemplate = viewTemplate.ViewName;
                    }
                }

                Discipline = GetDiscipline();

                AssemblyName = ViewObj.ParseParameter(BuiltInParameter.ASSEMBLY_NAME, string.Empty);
                AssociatedAssemblyId = ViewObj.AssociatedAssemblyInstanceId;
                // A view is an assembly view when it has a non-empty assembly name or a valid
                // associated assembly instance id; the name read is given an empty default.
                IsAssembly = AssemblyName.Length > 0 || (AssociatedAssemblyId != null && AssociatedAssemblyId != ElementId.InvalidElementId);
            }
            catch (Exception ex)
            {
                TalnenixLog.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Writes the edited values back to the view without starting a transaction here; errors
        /// are shown as a warning with the exception message rather than thrown.
        /// </summary>
        public void SaveData()
        {
            try
            {
                if (ViewObj.ViewType == Autodesk.Revit.DB.ViewType.DrawingSheet)
                {
                    // The sheet name is first set to ViewName and then overwritten by SheetName
                    // when that is non-empty; an empty number, name or scale is not written.
                    ViewObj.SetParameter(BuiltInParameter.SHEET_NAME, ViewName);
                    if (SheetNumber != null && SheetNumber.Length > 0)
                        ViewObj.SetParameter(BuiltInParameter.SHEET_NUMBER, SheetNumber);
                    if (SheetName != null && SheetName.Length > 0)
                        ViewObj.SetParameter(BuiltInParameter.SHEET_NAME, SheetName);
                    if (SheetScale != null && SheetScale.Length > 0)
                    {
                        // The scale parameter goes through CreateInstanceParameter before its
                        // value is set.
                        var sheetScale = ALTAVAN_Parameters.ALTAVAN_SHEET_SCALE;
                        Parameters.CreateInstanceParameter(_uiapp, sheetScale, true);
                        ViewObj.set_Parameter(sheetScale, SheetScale);
                    }
                }
                else
                {
                    // For views, only the name and description are saved; sheet name, number and
                    // scale edits are not written.
                    ViewObj.ViewName = ViewName;
                    ViewObj.SetParameter(BuiltInParameter.VIEW_DESCRIPTION, ViewDescription);
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                BetterMessageBox.ShowWarning("Error while saving data"._T(), msg, "Continue"._T());
            }
        }

        /// <summary>
        /// Maps the integer discipline parameter values 1 to 5 to the labels Architecture,
        /// Structure, Mechanical, Electrical and Coordination; any other value or a missing
        /// parameter gives an empty string.
        /// </summary>
        private string GetDiscipline()
        {
            var p = ViewObj.get_Parameter(BuiltInParameter.VIEW_DISCIPLINE);
            if (p != null)
            {
                var discipline = p.AsInteger();
                if (discipline == 1) return "Architecture"._T();
                if (discipline == 2) return "Structure"._T();
                if (discipline == 3) return "Mechanical"._T();
                if (discipline == 4) return "Electrical"._T();
                if (discipline == 5) return "Coordination"._T();
            }

            return string.Empty;
        }

        public ViewType GetViewType()
        {
            return ViewObj.ViewType;
        }

        /// <summary>
        /// Reads the built-in sheet scale live from the view, unlike the SheetScale property, which
        /// holds the project-specific parameter.
        /// </summary>
        public string GetSheetScale()
        {
            return ViewObj.GetParameter(BuiltInParameter.SHEET_SCALE);
        }

        /// <summary>
        /// Combines the view name with the type label in brackets to form a selector string.
        /// </summary>
        public string GetViewSelector()
        {
            return ViewName.AddSpace().ConcatWith($"[{ViewType}]");
        }

        /// <summary>
        /// Returns the symbol of each title block found for this view and sheet number, one per
        /// instance, so a symbol used twice appears twice.
        /// </summary>
        public List<FamilySymbol> GetTitleBlockSymbols()
        {
            var selectedSymbols = new List<FamilySymbol>();
            var listTitleBlocks = _doc.GetTitleBlocks(ViewObj, SheetNumber);
            foreach (var fi in listTitleBlocks)
                selectedSymbols.Add(fi.Symbol);
            return selectedSymbols;
        }

        public List<FamilyInstance> GetTitleBlocks()
        {
            return _doc.GetTitleBlocks(ViewObj, SheetNumber);
        }

        /// <summary>
        /// Scans every viewport in the document and keeps those with a bounding box in this view
        /// whose sheet number parameter equals SheetNumber, so this matches by number rather than
        /// by owner id.
        /// </summary>
        public List<Element> GetViewPorts()
        {
            var listViewPorts = new List<Element>();

            var selectedEles = _doc.GetFromModel(new[] { BuiltInCategory.OST_Viewports });

            foreach (var ele in selectedEles)
            {
                var bb = ele.get_BoundingBox(ViewObj);
                var p = ele.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER);
                if (p != null && bb != null && SheetNumber.IsEqualTo(p.ParseParameter(_doc)))
                {
                    listViewPorts.Add(ele);
                }
            }
            return (listViewPorts);
        }

        /// <summary>
        /// The string form is just the view name.
        /// </summary>
        public override string ToString()
        {
            return (ViewName);
        }
    }
}
