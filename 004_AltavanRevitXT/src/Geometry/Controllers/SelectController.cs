/*
 * Selection commands that each read the current Revit selection, clear it and replace it with
 * related elements. The related elements are the hosts of selected instances and rebar, the
 * elements hosted by the selection, the elements found from the selection's bounding boxes, or the
 * elements sharing the selection's categories, optionally narrowed to matching descriptions. The
 * category and type variants first place a model-or-view popup near the cursor and do nothing
 * unless it returns OK. Each replacement set is computed from the selection before ClearSelection
 * runs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.Controllers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Altavan.RevitXT.Geometry.Controllers
{
    class SelectHost : RvtController
    {
        internal SelectHost(Autodesk.Revit.UI.UIApplication uiapp) : base(uiapp)
        {
        }

        public override void Execute()
        {
            // The ids are captured first because the selection is cleared and then refilled inside
            // the loop.
            ICollection<ElementId> selectedIds = RvtSelection.GetElementIds();

            RvtSelection.ClearSelection();
            foreach (ElementId id in selectedIds)
            {
                Element el = Doc.GetElementFromDocument(id);

                if (el != null)
                {
                    FamilyInstance famInst = el as FamilyInstance;

                    // A hosted family instance adds its host; anything else is tried as rebar, and
                    // elements that are neither simply drop out of the selection.
                    if (famInst != null && famInst.Host != null)
                    {
                        RvtSelection.Add(famInst.Host);
                    }
                    else
                    {
                        Rebar rebar = el as Rebar;

                        if (rebar != null)
                        {
                            // The rebar's host comes from its host id and is added only when that
                            // id resolves to an element.
                            Element host = Doc.GetElementFromDocument(rebar.GetHostId());

                            if (host != null) RvtSelection.Add(host);
                        }
                    }
                }
            }
        }
    }

    class SelectHosted : RvtController
    {
        internal SelectHosted(Autodesk.Revit.UI.UIApplication uiapp) : base(uiapp)
        {
        }

        public override void Execute()
        {
            // Gathered from the selection before clearing, so the original elements are replaced
            // by what they host.
            List<Element> hosted = Selection.GetHosted(UiApp, RvtSelection.GetElements(Doc));
            RvtSelection.ClearSelection();
            RvtSelection.Add(hosted);
        }
    }


    class SelectController : RvtController
    {
        internal SelectController(Autodesk.Revit.UI.UIApplication uiapp) : base(uiapp)
        {
        }

        public override void Execute()
        {
            
        }
    }

    class SelectBoundingController : RvtController
    {
        internal SelectBoundingController(Autodesk.Revit.UI.UIApplication uiapp) : base(uiapp)
        {
        }

        public override void Execute()
        {
            // Computed from the current selection before it is cleared; the original elements stay
            // selected only if GetFromBoundingBox returns them.
            List<Element> listInBounding = Selection.GetFromBoundingBox(Doc, RvtSelection.GetElements(Doc));
            RvtSelection.ClearSelection();
            RvtSelection.Add(listInBounding);
        }
    }

    class SelectSimilarCategory : RvtController
    {
        internal SelectSimilarCategory(Autodesk.Revit.UI.UIApplication uiapp) : base(uiapp)
        {
        }

        public override void Execute()
        {
            List<BuiltInCategory> selCategories = new List<BuiltInCategory>();
            var form = new Altavan.Library.Popups.ProjectOrView();

            System.Drawing.Point formPosition = System.Windows.Forms.Cursor.Position;
            Autodesk.Revit.UI.Rectangle drawArea = UiApp.DrawingAreaExtents;

            // Clamps the popup inside the drawing area, right and bottom first. With cursor X
            // 1900, width 300 and right edge 1800, X becomes 1500. The left and top checks run
            // last, so they win when the popup is larger than the area.
            if (formPosition.X + form.Width > drawArea.Right) formPosition.X = drawArea.Right - form.Width;
            if (formPosition.X < drawArea.Left) formPosition.X = drawArea.Left;
            if (formPosition.Y + form.Height > drawArea.Bottom) formPosition.Y = drawArea.Bottom - form.Height;
            if (formPosition.Y < drawArea.Top) formPosition.Y = drawArea.Top;
            form.Left = formPosition.X;
            form.Top = formPosition.Y;

            // Cancel leaves the selection untouched.
            if (form.ShowDialog(HWndRevit) == System.Windows.Forms.DialogResult.OK)
            {
                foreach (Element el in RvtSelection.GetElements(Doc))
                {
                    // Each distinct built-in category in the selection is listed once.
                    if (!selCategories.Contains(el.Category.ToBuiltinCategory()))
                        selCategories.Add(el.Category.ToBuiltinCategory());
                }

                List<Element> foundElements;
                // CommandIndex 1 searches the whole model; any other value searches the active
                // view only.
                if (form.CommandIndex == 1)
                {
                    foundElements = Selection.GetFromModel(Doc, selCategories.ToArray());
                }
                else
                {
                    foundElements = Selection.GetFromActiveView(Doc, selCategories.ToArray());
                }

                RvtSelection.ClearSelection();

                List<ElementId> idSet = new List<ElementId>();

                foreach (Element el in foundElements)
                {
                    idSet.Add(el.Id);
                }

                RvtSelection.Add(idSet, Doc);
            }
        }
    }

    class SelectSimilarType : RvtController
    {
        internal SelectSimilarType(Autodesk.Revit.UI.UIApplication uiapp) : base(uiapp)
        {
        }

        /// <summary>
        /// Runs the same search as SelectSimilarCategory and then narrows it: a found element is
        /// kept only when its SelectionFilterData description equals one taken from the original
        /// selection.
        /// </summary>
        public override void Execute()
        {
            List<BuiltInCategory> selCategories = new List<BuiltInCategory>();
            var form = new Altavan.Library.Popups.ProjectOrView();
           
            System.Drawing.Point formPosition = System.Windows.Forms.Cursor.Position;
            Autodesk.Revit.UI.Rectangle drawArea = UiApp.DrawingAreaExtents;

            if (formPosition.X + form.Width > drawArea.Right) formPosition.X = drawArea.Right - form.Width;
            if (formPosition.X < drawArea.Left) formPosition.X = drawArea.Left;
            if (formPosition.Y + form.Height > drawArea.Bottom) formPosition.Y = drawArea.Bottom - form.Height;
            if (formPosition.Y < drawArea.Top) formPosition.Y = drawArea.Top;
            form.Left = formPosition.X;
            form.Top = formPosition.Y;

            if (form.ShowDialog(HWndRevit) == System.Windows.Forms.DialogResult.OK)
            {
                foreach (Element el in RvtSelection.GetElements(Doc))
                {
                    if (!selCategories.Contains(el.Category.ToBuiltinCategory()))
                        selCategories.Add(el.Category.ToBuiltinCategory());
                }

                List<Element> foundElements;
                if (form.CommandIndex == 1)
                {
                    foundElements = Selection.GetFromModel(Doc, selCategories.ToArray());
                }
                else
                {
                    foundElements = Selection.GetFromActiveView(Doc, selCategories.ToArray());
                }

                // The descriptions are read from the selection before it is cleared below.
                List<string> selDescriptions = new List<string>();
                foreach (Element el in RvtSelection.GetElements(Doc))
                {
                    SelectionFilterData data = new SelectionFilterData(Doc, el);

                    if (!selDescriptions.Contains(data.DescriptionProperty))
                        selDescriptions.Add(data.DescriptionProperty);
                }

                RvtSelection.ClearSelection();

                List<ElementId> idSet = new List<ElementId>();

                foreach (Element el in foundElements)
                {
                    SelectionFilterData data = new SelectionFilterData(Doc, el);

                    // Found elements whose description matches no selected element are dropped, so
                    // the selected elements themselves are added back only if they were found in
                    // the chosen scope.
                    if (selDescriptions.Contains(data.DescriptionProperty))
                        idSet.Add(el.Id);
                }

                RvtSelection.Add(idSet, Doc);
            }
        }
    }
}
