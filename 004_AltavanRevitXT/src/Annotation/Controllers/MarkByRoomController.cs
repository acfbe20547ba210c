/*
 * Marks the elements of one chosen category room by room, joining the room number to a letter or
 * numeric sequence. The constructor fills the category list and loads the UI options from saved
 * JSON settings. Execute collects rooms and elements, either from the active view or from the
 * whole model. For each room it then sorts the matching elements, leaves alone those already
 * carrying a candidate mark, and hands out the unused marks to the rest, with NextMark building
 * each candidate from the UI options.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Altavan.Library.Extensions;
using Altavan.RevitXT.Annotation.Models;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Properties;

using Newtonsoft.Json;


namespace Altavan.RevitXT.Annotation.Controllers
{
    class MarkByRoomController : RvtController
    {
        /// <summary>
        /// Category whose elements are marked; Execute uses it both to collect elements and to
        /// match them to rooms.
        /// </summary>
        public BuiltInCategory Bic { get; set; }
        public List<CategoryData> Categories { get; set; }
        public List<RoomModel> ModelRooms { get; set; }
        public List<DoorModel> ModelDoors { get; set; }
        public string DisplayMember { get; set; }
        public UiMarkByRoomModel UiModel { get; set; }
        public MarkByRoomController(UIApplication uiapp) : base(uiapp)
        {
            ModelRooms = new List<RoomModel>();
            ModelDoors = new List<DoorModel>();

            // Six fixed categories, sorted by display name; DisplayMember holds the name of that
            // property as a string.
            Categories = new List<CategoryData>();

            Categories.Add(new CategoryData(Doc,
                BuiltInCategory.OST_Doors));
            Categories.Add(new CategoryData(Doc,
                BuiltInCategory.OST_Furniture));
            Categories.Add(new CategoryData(Doc,
                BuiltInCategory.OST_FurnitureSystems));
            Categories.Add(new CategoryData(Doc,
                BuiltInCategory.OST_LightingFixtures));
            Categories.Add(new CategoryData(Doc,
                BuiltInCategory.OST_SpecialityEquipment));
            Categories.Add(new CategoryData(Doc,
                BuiltInCategory.OST_Windows));

            Categories = Categories.OrderBy(c => c.CategoryNameProperty)
                .ToList();

            DisplayMember = "CategoryNameProperty";

            UiModel = new UiMarkByRoomModel();
            LoadSettings();
        }

        public override void LoadSettings()
        {
            var json = Settings.Default.UiMarkByRoomSetting;
            // Saved options replace the defaults only when the stored string is not empty.
            if (json.IsNotEmpty())
            {
                UiModel = JsonConvert.DeserializeObject<UiMarkByRoomModel>(
                    json);
            }
        }

        public override void SaveSettings()
        {
            var json =
                JsonConvert.SerializeObject(UiModel);
            if (json.IsNotEmpty())
            {
                Settings.Default.UiMarkByRoomSetting = json;
                Settings.Default.Save();
            }
        }

        public override void Execute()
        {
            List<Element> elements = null;

            if (UiModel.ActiveView)
            {
                elements =
                    Selection.GetFromActiveView(
                        Doc,
                        BuiltInCategory.OST_Rooms);
            }
            else
            {
                elements =
                    Selection.GetFromModel(
                        Doc,
                        BuiltInCategory.OST_Rooms);
            }

            // Every room found becomes a RoomModel, which supplies the id and number used below.
            foreach (var e in elements)
            {
                var rm = new RoomModel(e);
                ModelRooms.Add(rm);
            }

            elements = null;

            if (UiModel.ActiveView)
            {
                elements =
                    Selection.GetFromActiveView(
                        Doc,
                        Bic);
            }
            else
            {
                elements =
                    Selection.GetFromModel(
                        Doc,
                        Bic);
            }

            // Elements of whichever category is chosen are wrapped as DoorModel; with
            // IgnorRenumber on, elements flagged IgnoreRenumber are left out, otherwise all are
            // kept.
            foreach (var e in elements)
            {
                var dm = new DoorModel(e);
                if (!UiModel.IgnorRenumber ||
                    (UiModel.IgnorRenumber && !dm.IgnoreRenumber))
                {
                    ModelDoors.Add(dm);
                }
            }

            // Mark Doors
            foreach (var rm in ModelRooms)
            {
                // SortMethod 1 orders by insertion X then Y then Z, 2 by Y then X then Z, and any
                // other value by the current mark.
                List<DoorModel> sIxgl;
                if (UiModel.SortMethod == 1)
                {
                    sIxgl = ModelDoors
                        .Where(d =>
                            d.CompareByBic(Bic, rm.RvtElement.Id,
                                UiModel.NumberParameter == 0))
                        .OrderBy(d => d.Insertion.X)
                        .ThenBy(d => d.Insertion.Y)
                        .ThenBy(d => d.Insertion.Z)
                        .ToList();
                }
                else if (UiModel.SortMethod == 2)
                {
                    sIxgl = ModelDoors
                        .Where(d =>
                            d.CompareByBic(Bic, rm.RvtElement.Id,
                                UiModel.NumberParameter == 0))
                        .OrderBy(d => d.Insertion.Y)
                        .ThenBy(d => d.Insertion.X)
                        .ThenBy(d => d.Insertion.Z)
                        .ToList();
                }
                else
                {
                    sIxgl = ModelDoors
                        .Where(d =>
                            d.CompareByBic(Bic, rm.RvtElement.Id,
                                UiModel.NumberParameter == 0))
                        .OrderBy(d => d.Mark)
                        .ToList();
                }

                string s = "A";
                int n = 1;
                var iIndexToRemove = new List<int>();
                var sMarkToSet = new List<string>();
                // Runs once per matched element, and the index is unused inside; step k makes the
                // k-th candidate mark. A candidate already carried by an element keeps that
                // element unchanged, otherwise it goes to sMarkToSet. With room 101, separator "-"
                // and marks "101-A", "", "X", 101-A is found at index 0 while 101-B and 101-C are
                // left to set.
                for (int i = sIxgl.Count - 1; i >= 0; i--)
                {
                    var mark = this.NextMark(rm.Number, s, n);

                    int indexOfExstantDoor =
                        sIxgl.FindIndex(d => d.Mark.IsEqualTo(mark));
                    if (indexOfExstantDoor >= 0)
                    {
                        iIndexToRemove.Add(indexOfExstantDoor);
                    }
                    else
                    {
                        sMarkToSet.Add(mark);
                    }

                    s = s.Increment();
                    n++;
                }
                // Indices are removed from highest to lowest so no removal shifts one still
                // waiting. Afterwards the list is as long as sMarkToSet and they pair by position:
                // in the example "" becomes 101-B and "X" becomes 101-C.
                iIndexToRemove.Sort();
                for (int i = iIndexToRemove.Count - 1; i >= 0; i--)
                {
                    sIxgl.RemoveAt(iIndexToRemove[i]);
                }

                // With OmitIfSingle, a lone remaining element gets the bare room number instead of
                // a sequence mark.
                if ((sIxgl.Count == 1) && UiModel.OmitIfSingle)
                {
                    sIxgl[0].SetMark(rm.Number);
                }
                else
                {
                    for (int i = 0; i < sIxgl.Count; i++)
                    {
                        sIxgl[i].SetMark(sMarkToSet[i]);
                    }
                }
            } // end door marking
        }

        /// <summary>
        /// /01-A.., 01-B... 
        /// </summary>
        internal string NextMark(string num, string seqS, int seqI)
        {
            // In numeric mode a separator ending in 0 or # is used as a custom number format for
            // the counter, so "-00" with seqI 3 gives "-03" and room 101 yields "101-03". If that
            // format throws, or the separator ends otherwise, number, separator and counter are
            // joined, so "-" gives "101-3".
            if (UiModel.Numeric)
            {
                var spr = $"{UiModel.Separator}";
                try
                {
                    if (spr.EndsWith("0") || spr.EndsWith("#"))
                    {
                        return
                            $"{num}".ConcatWith(
                                seqI.ToString(spr));
                    }
                }
                catch
                {
                    // ignore
                }

                return string.Format("{0}{2}{1}", num, seqI.ToString(), spr);
            }

            // Letter mode joins room number, separator and letter sequence, so "101", "-" and "B"
            // give "101-B".
            return string.Format("{0}{2}{1}",
                num, seqS, UiModel.Separator);
        }
    }
}
