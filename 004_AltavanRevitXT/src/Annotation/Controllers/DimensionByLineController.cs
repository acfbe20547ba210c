/*
 * Places one dimension string through walls, grids or conduits in the active view. ReadData runs
 * first. It takes the preselected elements of those categories; if none are selected, it asks for
 * two points and gathers the elements whose faces a ray between them hits. Execute then asks each
 * DimensionByLineModel for its references, passing _dimensionDirection by ref so that ReadData or
 * the models can set the line's direction, and creates the dimension at a picked location. UI
 * options are loaded from, and saved to, the same settings entry that DimensionEditController
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Altavan.RevitXT.Annotation.Models;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Properties;
using Altavan.Library.Extensions;
using static Altavan.Library.Locale;
using SelectionHelper = Altavan.RevitXT.Library.Selection;

namespace Altavan.RevitXT.Annotation.Controllers
{
    using Geometry = Altavan.RevitXT.Library.Geometry;


    internal class DimensionByLineController : RvtController
    {
        /// <summary>
        /// Both ends of the ray used by SelectInstancesWithRay; they are set only when ReadData
        /// asks for two picks.
        /// </summary>
        private XYZ _startPoint;
        private XYZ _endPoint;
        /// <summary>
        /// The point the dimension line passes through, picked in Execute; it stays null if that
        /// pick throws, and then no dimension is created.
        /// </summary>
        private XYZ _locationPoint;
        /// <summary>
        /// The direction of the dimension line. It is set to the view's right direction in sections
        /// and elevations; otherwise it is left to the models, which receive it by ref in
        /// GetReferences.
        /// </summary>
        XYZ _dimensionDirection;

        public List<DimensionByLineModel> ModelElements { get; set; }

        public string TreeViewDisplayMembers { get; set; }

        public string TreeViewGroupingMembers { get; set; }

        public UiDimensionByLineModel UiModel { get; set; }

        public DimensionByLineController(UIApplication uiapp) : base(uiapp)
        {
            // ReadData fills this list and Execute reads it, so ReadData must run before Execute.
            ModelElements = new List<DimensionByLineModel>();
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
            // The first options are tied to the active view, so references match what the view
            // shows. The second set has no view and uses fine detail, for geometry read from
            // family symbols.
            Options rvtOptions = UiApp.Application.Create.NewGeometryOptions();
            rvtOptions.View = ActiveView;
            rvtOptions.ComputeReferences = true;
            rvtOptions.IncludeNonVisibleObjects = true;
            Options rvtOptionsSymbol = UiApp.Application.Create.NewGeometryOptions();
            rvtOptionsSymbol.ComputeReferences = true;
            rvtOptionsSymbol.IncludeNonVisibleObjects = true;
            rvtOptionsSymbol.DetailLevel = ViewDetailLevel.Fine;

            var refers = new ReferenceArray();
            foreach (var ap in ModelElements)
            {
                foreach (var refer in ap.GetReferences(ActiveView, rvtOptions, rvtOptionsSymbol, UiModel, ref _dimensionDirection))
                {
                    refers.Append(refer);
                }
            }

            // A dimension needs at least two references, so with zero or one reference nothing is
            // picked or created.
            if (refers.Size > 1)
            {
                try
                {
                    _locationPoint = RvtSelection.PickPoint(ObjectSnapTypes.Nearest, _T("Pick dimension location."));

                }
                catch
                {

                }

                if (_locationPoint != null)
                {
                    // The line starts at the picked point and runs along _dimensionDirection, as
                    // set by ReadData or by the models during GetReferences.
                    Line dimensionLine = Doc.CreateNewLine(_locationPoint, _locationPoint + _dimensionDirection, true);

                    // Family documents create dimensions through FamilyCreate rather than Create.
                    if (!Doc.IsFamilyDocument)
                        Doc.Create.NewDimension(Doc.ActiveView, dimensionLine, refers);
                    else
                        Doc.FamilyCreate.NewDimension(Doc.ActiveView, dimensionLine, refers);
                }
            }
        }


        public override void ReadData()
        {
            // Enum GetHashCode returns the underlying integer, so the predicate compares integer
            // category ids against walls, grids and conduits.
            Func<int, bool> ft = x =>
                x == BuiltInCategory.OST_Walls.GetHashCode()
                || x == BuiltInCategory.OST_Grids.GetHashCode()
                || x == BuiltInCategory.OST_Conduit.GetHashCode()
                ;

            var rvtElems = RvtSelection.FilterSelectionSet(ft, Doc);
            if (rvtElems.Count >= 1)
            {
                foreach (var rvtElem in rvtElems)
                {
                    ModelElements.Add(new DimensionByLineModel(rvtElem));
                }
            }

            // In sections and elevations the line runs along the view's right direction. When the
            // view has no sketch plane, one is built from the view direction and origin, because
            // point picking needs a work plane.
            if (ActiveView.IsSectionOrElevation())
            {
                _dimensionDirection = ActiveView.RightDirection;

                if (ActiveView.SketchPlane == null)
                {
                    Plane plane = Geometry.CreatePlane(Doc, ActiveView.ViewDirection, ActiveView.Origin);
                    SketchPlane newPlane = Doc.CreateNewSketchPlane(plane);
                    ActiveView.SketchPlane = newPlane;
                }
            }


            // With nothing suitable preselected, two picked points define a ray. If either pick
            // throws, the points stay null and no elements are added.
            if (ModelElements.Count == 0)
            {
                try
                {
                    _startPoint = RvtSelection.PickPoint(ObjectSnapTypes.Nearest, _T("Pick first point for dimensioning."));
                    _endPoint = RvtSelection.PickPoint(ObjectSnapTypes.Nearest, _T("Pick second point for dimensioning."));
                }
                catch
                {

                }

                if (_startPoint != null && _endPoint != null)
                {
                    SelectInstancesWithRay();
                }
            }
        }

        private void SelectInstancesWithRay()
        {
            FilteredElementCollector col = new FilteredElementCollector(Doc);

            // ReferenceIntersector needs a 3D view, so the first non-template one is used; First
            // throws if the document has none.
            var view3D = (from v3 in col.OfClass(typeof(View3D)).Cast<View3D>()
                          where v3.IsTemplate == false
                          select v3).First();


            // the walls, floors and families to find intersections
            var intersectCat = UiModel.GetBics();
            // Targets are the elements in the active view whose categories UiModel.GetBics lists,
            // so only their faces are reported.
            IList<ElementId> targetElemIds = SelectionHelper.GetFromActiveView(Doc, intersectCat)
              .Select<Element, ElementId>(e => { return e.Id; })
              .ToList();


            //Direction
            XYZ direction = _endPoint - _startPoint;

            // raycast the model and check for intersection
            // with targets and find all the targets
            ReferenceIntersector ri
              = new ReferenceIntersector(UiModel.GetElementClassFilter(), FindReferenceTarget.Face, view3D);

            ri.SetTargetElementIds(targetElemIds);

            ICollection<ReferenceWithContext> referenceWithContexts = ri.Find(_startPoint, direction);


            foreach (var rc in referenceWithContexts)
            {
                // Find casts an unbounded ray, so hits farther from the start than the second
                // point are skipped. For example, with start (0,0,0) and end (10,0,0), a face at
                // x=4 is kept and one at x=12 is dropped.
                if ((rc.GetReference().GlobalPoint - _startPoint).GetLength() > direction.GetLength()) continue;
                var ci = Doc.GetElementFromDocument(rc.GetReference());
                if (ci == null) continue;

                // A ray can hit several faces of one element, such as both sides of a wall, so
                // each element is added only once by Id.
                if (ModelElements.Where(m => m.Id == ci.Id).FirstOrDefault() == null)
                    ModelElements.Add(new DimensionByLineModel(ci));

            }
        }


        /// <summary>
        /// Allows the tool only in plan, section or elevation views; otherwise it sets message to
        /// an explanation and returns false.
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
