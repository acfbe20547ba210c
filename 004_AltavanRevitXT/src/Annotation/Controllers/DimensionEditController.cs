/*
 * Lets the user add references to, or remove them from, an existing dimension by picking elements,
 * then replaces that dimension with a rebuilt one. The dimension comes from the selection or from
 * a filtered pick and is wrapped in a DimensionEditModel. Each picked element is turned into
 * references by DimensionByLineModel.GetReferences, the same path DimensionByLineController uses,
 * before UpdateDimension applies them. Settings share the UiDimensionByLineModel entry with that
 * controller.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Altavan.RevitXT.Annotation.Models;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Properties;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Events;
using System.Data.Common;
using static Altavan.Library.Locale;
using DimensionFilter = Altavan.RevitXT.Library.SelectionFilter.Dimension;

namespace Altavan.RevitXT.Annotation.Controllers
{
    using Geometry = Altavan.RevitXT.Library.Geometry;

    internal class DimensionEditController : RvtController
    {
        public DimensionEditModel ModelElement { get; set; }

        public UiDimensionByLineModel UiModel { get; set; }

        public DimensionEditController(UIApplication uiapp) : base(uiapp)
        {
            ModelElement = null;
            LoadSettings();
        }

        public override void LoadSettings()
        {
            var jsonFile = Settings.Default.UiDimensionByLineModel;
            UiModel = UiDimensionByLineModel.LoadJson(jsonFile);
        }

        public override void SaveSettings()
        {
            var jsonFile = UiModel.GetJson();
            Settings.Default.UiDimensionByLineModel = jsonFile;
            Settings.Default.Save();
        }

        public override void Execute()
        {
            // Sections and elevations always get a new sketch plane built from the view direction
            // and origin; other views get one only when they have none.
            if (ActiveView.SketchPlane == null || ActiveView.IsSectionOrElevation())
            {
                Plane plane = Geometry.CreatePlane(Doc, ActiveView.ViewDirection, ActiveView.Origin);
                SketchPlane newPlane = Doc.CreateNewSketchPlane(plane);
                ActiveView.SketchPlane = newPlane;
            }
            Options rvtOptions = UiApp.Application.Create.NewGeometryOptions();
            rvtOptions.View = ActiveView;
            rvtOptions.ComputeReferences = true;
            rvtOptions.IncludeNonVisibleObjects = true;

            Options rvtOptionsSymbol = UiApp.Application.Create.NewGeometryOptions();
            rvtOptionsSymbol.DetailLevel = ViewDetailLevel.Fine;
            rvtOptionsSymbol.ComputeReferences = true;


            // Matches the integer value of the dimensions category, so only preselected dimensions
            // are taken, and only the first of them is edited.
            Func<int, bool> ft = x => x == BuiltInCategory.OST_Dimensions.GetHashCode();


            var rvtElems = RvtSelection.FilterSelectionSet(ft, Doc);
            if (rvtElems.Count >= 1)
            {
                // has data.
                var first = rvtElems.FirstOrDefault();
                ModelElement = new DimensionEditModel(first);
            }

            // Without a preselected dimension the user picks one; cancelling leaves ModelElement
            // null, and Execute ends without changes.
            if (ModelElement == null)
            {
                try
                {
                    var rf = RvtSelection.PickObject(ObjectType.Element, new DimensionFilter(), _T("Pick dimension."));
                    var elem = Doc.GetElement(rf);
                    if (elem != null)
                    {
                        ModelElement = new DimensionEditModel(elem);
                    }
                }
                catch { }
            }

            if (ModelElement != null)
            {
                Element rvtElem = null;

                // Keeps asking for elements until a pick throws or returns no element. Each pick's
                // references go to UpdateDimension, and the direction filled by GetReferences is
                // discarded.
                do
                {
                    try
                    {
                        XYZ dimensionDirection = null;
                        var rf = RvtSelection.PickObject(ObjectType.Element, _T("Pick element to add/remove to dimension line."));
                        rvtElem = Doc.GetElement(rf);
                        var mod = new DimensionByLineModel(rvtElem);
                        ModelElement.UpdateDimension(mod.GetReferences(ActiveView, rvtOptions, rvtOptionsSymbol, UiModel, ref dimensionDirection));
                    }
                    catch
                    {
                        rvtElem = null;
                    }

                } while (rvtElem != null);



                // The replacement is created before the original is deleted, so the line and
                // references come from a model whose element still exists; the model then wraps
                // the new dimension.
                var dim = Doc.Create.NewDimension(Doc.ActiveView, ModelElement.GetDimensionLine(), ModelElement.References);
                dim.UpdateGraphics(Doc);
                Doc.DeleteElement(ModelElement.RvtElement);
                ModelElement = new DimensionEditModel(dim);
            }
        }

        /// <summary>
        /// Allows editing only in plan, section or elevation views; otherwise it sets message to an
        /// explanation and returns false.
        /// </summary>
        internal bool HasData(ref string message)
        {
            if (ActiveView.IsPlanView() || ActiveView.IsSectionOrElevation())
                return true;
            message = _T("Please run the tool in plan view, section or elevation.");
            return false;
        }
    }
}
