/*
 * Finds rooms, spaces or areas that have zero area, of the category given at construction, so that
 * they can be deleted. ReadData scans the model and keeps those that are not linked, sorted by
 * number, and sets the tree display and grouping member names. FilterData searches name, number
 * and level. CheckedToSelected moves rows by index into SelectedElements, and Execute deletes
 * them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Analysis;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;

using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using AreaSpace = Autodesk.Revit.DB.Area;

namespace Altavan.RevitXT.Family.Controllers
{
	internal class RoomCleanupController : RvtController
    {
        #region [ Private Variables ]
        /// <summary>
        /// The category passed in at construction; it decides what ReadData collects and which tree
        /// grouping is used.
        /// </summary>
        BuiltInCategory _bic;
        #endregion

        #region [ Properties ]
        internal int RemovedCount { get; set; }

        public List<RoomData> ModelElements { get; set; }
        public List<RoomData> FilteredElements { get; set; }
        public List<RoomData> SelectedElements { get; set; }
        public string TreeViewDisplayMembers { get; set; }
        public string TreeViewGroupingMembers { get; set; }
        #endregion

        #region [ Constructors ]
        internal RoomCleanupController(Autodesk.Revit.UI.UIApplication uiapp, BuiltInCategory bic) : base(uiapp)
        {
            _bic = bic;
            ModelElements = new List<RoomData>();
            SelectedElements = new List<RoomData>();
        }
        #endregion

        #region [ Methods - override ]
        public override void Execute()
        {
            // Deletion is not wrapped in a try block, so an exception here stops the loop.
            foreach (RoomData item in SelectedElements)
            {
                Doc.DeleteElement(item.RvtElement);
            }
        }

        public override void ReadData()
        {
            // Scans the whole model for the chosen category, whatever the active view.
            foreach (Element elm in Selection.GetFromModel(Doc, _bic))
            {
                Room room = elm as Room;
                Space space = elm as Space;
                AreaSpace area = elm as AreaSpace;

                // not placed
                if (area != null && DoubleExtensions.EQ(area.Area, 0))
                {
                    RoomData item = new RoomData(area);
                    // Items that RoomData reports as linked are left out.
                    if (!item.IsLinked) ModelElements.Add(item);
                }
                else if (room != null && DoubleExtensions.EQ(room.Area, 0))
                {
                    RoomData item = new RoomData(room);
                    if (!item.IsLinked) ModelElements.Add(item);
                }
                else if (space != null && DoubleExtensions.EQ(space.Area, 0))
                {
                    RoomData item = new RoomData(space);
                    if (!item.IsLinked) ModelElements.Add(item);
                }
            }

            // The order is by Number; then the tree shows each Description.
            ModelElements = ModelElements.OrderBy(m => m.Number).ToList();
            TreeViewDisplayMembers = "Description";
            // Areas also group by AreaType, so areas of different area types stay apart within a
            // level.
            if (_bic == BuiltInCategory.OST_Areas)
            {
                TreeViewGroupingMembers = string.Format("{0},{1},{2}", "Level", "AreaType", "Reference");
            }
            else
            {
                TreeViewGroupingMembers = string.Format("{0},{1}", "Level", "Reference");
            }
        }

        public override void FilterData(string filter)
        {
            // 0. Nofilter
            if (filter.IsEmpty())
            {
                // An empty search reuses the ModelElements list object itself.
                FilteredElements = ModelElements;
                return;
            }

            FilteredElements = ModelElements.Where(m =>
            {
                // A row matches when the text appears in its name, number or level, ignoring case.
                return m.Name.ContainsIgnoreCase(filter) || m.Number.ContainsIgnoreCase(filter) || m.Level.ContainsIgnoreCase(filter);
            }).ToList();
        }

        public override void CheckedToSelected(int i)
        {
            // The index refers to the current FilteredElements, and rows are added with no
            // duplicate check.
            SelectedElements.Add(FilteredElements[i]);
        }
        #endregion
    }
}
