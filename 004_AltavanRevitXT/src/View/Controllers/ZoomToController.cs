namespace Altavan.RevitXT.View.Controllers
{
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Altavan.Library.Components;
    using Altavan.Library.Extensions;
    using Altavan.RevitXT.Library;
    using Altavan.RevitXT.Library.Controllers;
    using Altavan.RevitXT.Library.Extensions;
    using Altavan.RevitXT.View.Models;

    /// <summary>
    /// The element zoom controller.
    /// </summary>
    internal class ZoomToController : RvtController
    {
        /// <summary>
        /// The Built-In category.
        /// </summary>
        private BuiltInCategory _bic;

        /// <summary>
        /// Gets or sets the collection of model elements.
        /// </summary>
        public List<ZoomToModel> ModelElements { get; set; }

        /// <summary>
        /// Gets or sets the collection of filtered model elements.
        /// </summary>
        public List<ZoomToModel> FilteredElements { get; set; }

        /// <summary>
        /// Gets or sets the collection of selected elements.
        /// </summary>
        public List<ZoomToModel> SelectedElements { get; set; }

        /// <summary>
        /// Gets or sets the TreeView display member.
        /// </summary>
        public string TreeViewDisplayMembers { get; set; }

        /// <summary>
        /// Gets or sets the TreeView grouping member.
        /// </summary>
        public string TreeViewGroupingMembers { get; set; }

        /// <summary>
        /// Determines whether selected element is visible in active view or not.
        /// </summary>
        public bool ElementInActiveView { get; set; }

        #region Constructors

        /// <summary>
        /// Inits a new instance of the <see cref="ZoomToController"/> class.
        /// </summary>
        /// <param name="uiapp">The current model.</param>
        /// <param name="bic">The main category.</param>
        internal ZoomToController(UIApplication uiapp, BuiltInCategory bic)
            : base(uiapp)
        {
            _bic = bic;
            // Both lists start empty so items can be added without null checks. FilteredElements
            // stays null until FilterData runs.
            ModelElements = new List<ZoomToModel>();
            SelectedElements = new List<ZoomToModel>();
        }

        #endregion

        #region RvtController implementation

        /// <summary>
        /// Executes the controller; does nothing for this controller.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Reads the data from Revit database.
        /// </summary>
        public override void ReadData()
        {
            List<Element> elements = Selection.GetFromModel(Doc, BuiltInCategory.OST_Rooms);
            elements.AddRange(Selection.GetFromModel(Doc, BuiltInCategory.OST_MEPSpaces));
            elements.AddRange(Selection.GetFromLinks(Doc, BuiltInCategory.OST_Rooms));
            elements.AddRange(Selection.GetFromLinks(Doc, BuiltInCategory.OST_MEPSpaces));

            ModelElements.Clear();

            foreach (Element elem in elements)
            {
                ZoomToModel model = new ZoomToModel(elem);
                // Unplaced rooms are dropped, so they never appear in any list.
                if (!model.IsUnplacedRoom)
                {
                    ModelElements.Add(model);
                }
            }

            ModelElements = ModelElements
                            .OrderBy(m => m.Number)
                            .ToList();
  
            TreeViewDisplayMembers = "Description";
            // These are ZoomToModel property names. They are joined by commas, and their order
            // sets the grouping levels.
            TreeViewGroupingMembers = string.Format(
                "{0},{1},{2}",
                "FileName",
                "Level",
                "Category");
        }

        /// <summary>
        /// Filters the model elements based on the filtering condition.
        /// </summary>
        /// <param name="filter">The filtering condition.</param>
        public override void FilterData(string filter)
        {
            // An empty filter keeps every element. The natural sort puts "2" before "10".
            if (filter.IsEmpty())
            {
                FilteredElements = ModelElements
                    .OrderBy(m => m.Number, new NaturalSortComparer<string>(true))
                    .ToList();
            }
            else
            {
                // An element matches if its description, file name or level contains the text,
                // ignoring case. Number and category are not searched.
                FilteredElements = ModelElements
                    .Where(m => 
                        m.Description.ContainsIgnoreCase(filter) ||
                        m.FileName.ContainsIgnoreCase(filter) ||
                        m.Level.ContainsIgnoreCase(filter))
                    .OrderBy(m => m.Number, new NaturalSortComparer<string>(true))
                    .ToList();
            }
        }

        /// <summary>
        /// Fills the list of selected objects.
        /// </summary>
        /// <param name="i">The index of selected object in the grid</param>
        public override void CheckedToSelected(int i)
        {
            // FilterData must have run first, and i must be a valid index into FilteredElements.
            ZoomToModel item = FilteredElements[i];
            if (item != null)
            {
                // Items are appended without a duplicate check. Earlier entries stay until the
                // list is cleared elsewhere.
                SelectedElements.Add(item);
            }
        }

        #endregion

        /// <summary>
        /// Performs zooming to selected element and determines if element is
        /// visible in active view or not.
        /// </summary>
        internal void ZoomToSelected()
        {
            // This is reset first so a result from an earlier call does not carry over when
            // nothing matches.
            ElementInActiveView = false;

            List<BuiltInCategory> bics = new List<BuiltInCategory>();
            List<int> uids = new List<int>();

            bool found = false;

            BoundingBoxXYZ bbox = null;

            // These zeros are always overwritten when the extent is seeded, so they never reach
            // the Min/Max below.
            double minx = 0;
            double miny = 0;
            double minz = 0;
            double maxx = 0;
            double maxy = 0;
            double maxz = 0;

            foreach (var item in SelectedElements)
            {
                Category c = item.RvtElement.Category;
                if (c != null && !bics.Contains(c.ToBuiltinCategory()))
                {
                    bics.Add(c.ToBuiltinCategory());
                }

                uids.Add(item.RvtElement.Id.IntegerValue);

                // The first item that returns a box seeds the extent. Items with no box add
                // nothing to the extent but still take part in the visibility check below.
                if (bbox == null)
                {
                    bbox = item.GetBoundingBox(UiApp);
                    if (bbox != null)
                    {
                        // Only the transform's origin is added to the corners, so they are shifted
                        // but not rotated.
                        var tform = bbox.Transform.Origin;
                        minx = bbox.Min.X + tform.X;
                        miny = bbox.Min.Y + tform.Y;
                        minz = bbox.Min.Z + tform.Z;
                        maxx = bbox.Max.X + tform.X;
                        maxy = bbox.Max.Y + tform.Y;
                        maxz = bbox.Max.Z + tform.Z;
                        found = true;
                    }
                }
                else
                {
                    BoundingBoxXYZ bxyz = item.GetBoundingBox(UiApp);
                    if (bxyz != null)
                    {
                        var tform = bxyz.Transform.Origin;
                        minx = System.Math.Min(minx, bxyz.Min.X + tform.X);
                        miny = System.Math.Min(miny, bxyz.Min.Y + tform.Y);
                        minz = System.Math.Min(minz, bxyz.Min.Z + tform.Z);
                        maxx = System.Math.Max(maxx, bxyz.Max.X + tform.X);
                        maxy = System.Math.Max(maxy, bxyz.Max.Y + tform.Y);
                        maxz = System.Math.Max(maxz, bxyz.Max.Z + tform.Z);
                    }
                }
            }

            var view = UiDoc.GetActiveUiView();
            // The view is zoomed only if at least one box was found. Otherwise it is left
            // unchanged.
            if (view != null && found)
            {
                // zoom to element
                if (minx.EQ(maxx))
                {
                    // A flat extent on an axis (min equal to max) is widened by twice Eps, so the
                    // zoom rectangle never has zero size. With minx = maxx = 10, minx becomes 10 -
                    // 2·Eps.
                    minx -= Altavan.Library.Math.Eps * 2;
                }

                if (miny.EQ(maxy))
                {
                    miny -= Altavan.Library.Math.Eps * 2;
                }

                if (minz.EQ(maxz))
                {
                    minz -= Altavan.Library.Math.Eps * 2;
                }

                XYZ min = new XYZ(minx, miny, minz);
                XYZ max = new XYZ(maxx, maxy, maxz);

                view.ZoomAndCenterRectangle(min, max);
            }

            if (bics.Count > 0)
            {
                // Elements of the selected categories in the active view are compared with the
                // selection by integer id. One match is enough.
                var es = Selection.GetFromActiveView(Doc, bics.ToArray());
                foreach (var uid in uids)
                {
                    if (es.Where(e => e.Id.IntegerValue == uid).Count() > 0)
                    {
                        ElementInActiveView = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the elements currently selected in Revit to the selected elements.
        /// </summary>
        internal void FilterSelected()
        {
            foreach (Element e in RvtSelection.GetElements(Doc))
            {
                // Models are built straight from the current Revit selection, so unplaced rooms
                // are not removed here.
                ZoomToModel model = new ZoomToModel(e);
                SelectedElements.Add(model);
            }
        }
    }
}
