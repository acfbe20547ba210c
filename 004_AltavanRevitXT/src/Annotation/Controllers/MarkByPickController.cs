using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Altavan.Library.Extensions;
using Altavan.RevitXT.Annotation.Models;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.SelectionFilter;
using Altavan.RevitXT.Properties;

namespace Altavan.RevitXT.Annotation.Controllers
{
    /// <summary>
    /// Renumbers elements in the order they are picked: the Mark of elements of one category, the numbers
    /// of rooms, spaces and areas, the names of grids or the detail numbers of viewports. Each pass picks
    /// until Escape and then gives the picked elements prefix, index and suffix, the index stepping by the
    /// increment; the next pass goes on from the next index.
    /// </summary>
    class MarkByPickController : RvtController
    {
        public RenumberMethodT Method { get; private set; }
        public UiMarkByPickModel UiModel { get; set; }
        public List<MarkByPickModel> ModelElements { get; set; }

        public MarkByPickController(UIApplication uiapp, RenumberMethodT method) : base(uiapp)
        {
            Method = method;
            ModelElements = new List<MarkByPickModel>();
            LoadSettings();
        }

        public override void LoadSettings()
        {
            UiModel = UiMarkByPickModel.LoadJson(Settings.Default.UiMarkByPickModel);
        }

        public override void SaveSettings()
        {
            Settings.Default.UiMarkByPickModel = UiModel.GetJson();
            Settings.Default.Save();
        }

        /// <summary>
        /// One pass: picks the elements one by one until Escape, then numbers them.
        /// </summary>
        public override void Execute()
        {
            ModelElements.Clear();
            ReadData();

            // Marks of grids and viewports must stay unique, so every element first gets a temporary
            // one: a picked element may take the number that another picked element still holds.
            // An element that was not picked and holds a new mark takes the old mark of the element
            // that gets its own, when marks are swapped.
            var oldMarks = ModelElements.Select(m => m.Mark).ToList();
            var index = UiModel.InitialIndex;
            var newMarks = new List<string>();
            for (int i = 0; i < ModelElements.Count; i++, index = NextIndex(index))
            {
                newMarks.Add(GetMark(index));
            }

            var holders = new Dictionary<int, MarkByPickModel>();
            if (UiModel.SwapMark)
            {
                for (int i = 0; i < ModelElements.Count; i++)
                {
                    var e = ModelElements[i].RvtElement;
                    var holder = Library.Selection.GetFromModel(Doc, e.Category.Id)
                        .Where(o => o.OwnerViewId == e.OwnerViewId && ModelElements.All(m => m.Id != o.Id))
                        .Select(o => new MarkByPickModel(o, Method))
                        .FirstOrDefault(o => o.Mark == newMarks[i]);
                    if (holder != null)
                    {
                        holders[i] = holder;
                        holder.SetMark(holder.GetTmpMark());
                    }
                }
            }

            foreach (var m in ModelElements)
            {
                m.SetMark(m.GetTmpMark());
            }

            for (int i = 0; i < ModelElements.Count; i++)
            {
                ModelElements[i].SetMark(newMarks[i]);
            }

            foreach (var h in holders)
            {
                h.Value.SetMark(oldMarks[h.Key]);
            }

            UiModel.InitialIndex = index;
            SaveSettings();
        }

        /// <summary>
        /// The elements picked one by one (each once) until the pick is cancelled.
        /// </summary>
        public override void ReadData()
        {
            ISelectionFilter filter = null;
            switch (Method)
            {
                case RenumberMethodT.Number:
                    filter = new RoomSpaceAreaPickFilter(UiDoc);
                    break;
                case RenumberMethodT.Grid:
                    filter = new CategoryPickFilter(BuiltInCategory.OST_Grids.ToCategory(UiDoc));
                    break;
                case RenumberMethodT.Viewport:
                    filter = new ViewportPickFilter(UiDoc);
                    break;
            }

            var index = UiModel.InitialIndex;
            try
            {
                while (true)
                {
                    var prompt = _T("Pick the elements in order, Esc to finish").ConcatWith(": ", GetMark(index));
                    var e = Doc.GetElement(RvtSelection.PickObject(ObjectType.Element, filter, prompt).ElementId);

                    // Marks: the elements of the first picked element's category.
                    if (filter == null)
                    {
                        filter = new CategoryPickFilter(e.Category);
                    }

                    if (ModelElements.All(m => m.Id != e.Id))
                    {
                        ModelElements.Add(new MarkByPickModel(e, Method));
                        index = NextIndex(index);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Escape ends the picking.
            }
        }

        /// <summary>
        /// The mark for an index: prefix, index (in a numeric sequence, the number in Format) and suffix.
        /// </summary>
        internal string GetMark(string index)
        {
            var text = UiModel.NumericSequence ? index.ToInt().ToString(UiModel.Format, CultureInfo.InvariantCulture) : index;
            return $"{UiModel.Prefix}{text}{UiModel.Suffix}";
        }

        /// <summary>
        /// The index after this one: a number plus the increment, or the text stepped on as many times
        /// (A, B, ... Z, AA; 9, 10).
        /// </summary>
        internal string NextIndex(string index)
        {
            if (UiModel.NumericSequence)
            {
                return (index.ToInt() + UiModel.Increment).ToString(CultureInfo.InvariantCulture);
            }

            for (int i = 0; i < UiModel.Increment; i++)
            {
                index = index.Increment();
            }

            return index;
        }
    }
}
