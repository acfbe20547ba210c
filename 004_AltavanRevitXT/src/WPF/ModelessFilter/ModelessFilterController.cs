using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Data;

namespace Altavan.RevitXT.WPF.ModelessFilter
{
    /// <summary>
    /// The form's settings kept between sessions.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    internal class UiModelessModel
    {
        [JsonProperty]
        public int PaintArgb { get; set; } = System.Drawing.Color.Lime.ToArgb();

        public System.Drawing.Color PaintColor
        {
            get => System.Drawing.Color.FromArgb(PaintArgb);
            set => PaintArgb = value.ToArgb();
        }
    }

    /// <summary>
    /// The elements of the active view for the modeless filter form, grouped as the chosen grouping says,
    /// and the selection the form and the model share.
    /// </summary>
    internal class ModelessFilterController
    {
        readonly UIApplication _uiapp;
        ElementId _viewId = ElementId.InvalidElementId;
        HashSet<ElementId> _selection = new HashSet<ElementId>();

        public ModelessFilterController(UIApplication uiapp)
        {
            _uiapp = uiapp;
            var doc = uiapp.ActiveUIDocument.Document;
            FileName = doc.PathName;
            UiModel = Load(ResourceMgr.UiModelessModel);
            var c = UiModel.PaintColor;
            PaintColor = new Color(c.R, c.G, c.B);
            ModelHasChanged = true;
            GroupingElements = new List<SelectionFilterComboData>
            {
                Grouping("CategoryFilterGroup", "CategoryProperty,FamilyProperty,TypeProperty", "CategoryProperty", SortType.SortByString),
                Grouping("WorksetFilterGroup", "WorksetProperty,CategoryProperty,FamilyProperty", "WorksetProperty", SortType.SortByString),
                Grouping("CategoryAndLevelFilterGroup", "CategoryProperty,LevelProperty,FamilyProperty", "CategoryProperty", SortType.SortByString),
                Grouping("LevelFilterGroup", "LevelProperty,CategoryProperty,FamilyProperty", "ElevationProperty", SortType.SortByDouble),
                Grouping("RoomFilterGroup", "RoomProperty,LevelProperty,CategoryProperty,FamilyProperty", "RoomProperty", SortType.SortByString),
                Grouping("SpaceFilterGroup", "SpaceProperty,LevelProperty,CategoryProperty,FamilyProperty", "SpaceProperty", SortType.SortByString),
                Grouping("FamilyFilterGroup", "FamilyProperty", "FamilyProperty", SortType.SortByString),
                Grouping("PhaseFilterGroup", "PhaseProperty,CategoryProperty,FamilyProperty", "PhaseProperty", SortType.SortByString),
            };
        }

        static SelectionFilterComboData Grouping(string name, string grouping, string sortColumn, SortType sortType)
        {
            return new SelectionFilterComboData(Locale._T(name), "DescriptionProperty,CountProperty", grouping, sortColumn, sortType, "asc");
        }

        static UiModelessModel Load(string json)
        {
            if (json.IsNotEmpty())
            {
                try { return JsonConvert.DeserializeObject<UiModelessModel>(json) ?? new UiModelessModel(); }
                catch (JsonException ex) { TalnenixLog.LogWarn(ex.Message); }
            }
            return new UiModelessModel();
        }

        public string FileName { get; }
        public UiModelessModel UiModel { get; }
        public List<SelectionFilterComboData> GroupingElements { get; }
        public List<SelectionFilterData> FilteredElements { get; private set; } = new List<SelectionFilterData>();
        public List<Element> SelectedElements { get; private set; } = new List<Element>();
        public Color PaintColor { get; set; }
        public bool ModelHasChanged { get; set; }

        Document Doc => _uiapp.ActiveUIDocument.Document;

        /// <summary>
        /// True when the active view is another one than last time, or when modelChanged is set.
        /// </summary>
        public bool HasViewChanged(bool modelChanged)
        {
            var viewId = Doc.ActiveView?.Id ?? ElementId.InvalidElementId;
            var changed = modelChanged || viewId != _viewId;
            _viewId = viewId;
            return changed;
        }

        /// <summary>
        /// True when the model's selection is another one than last time; SelectedElements then follows it.
        /// </summary>
        public bool HasSelectionChanged()
        {
            var ids = new HashSet<ElementId>(_uiapp.ActiveUIDocument.Selection.GetElementIds());
            if (ids.SetEquals(_selection)) return false;
            _selection = ids;
            SelectedElements = ids.Select(Doc.GetElement).Where(e => e != null).ToList();
            return true;
        }

        /// <summary>
        /// The selectable elements of the active view whose description holds the filter text, one entry per
        /// equal set of grouping properties, sorted as the grouping says. The result is also FilteredElements.
        /// </summary>
        public List<SelectionFilterData> GetData(SelectionFilterComboData grouping, string filter)
        {
            var doc = Doc;
            var entries = new Dictionary<string, SelectionFilterData>();
            if (doc.ActiveView != null)
            {
                foreach (var element in new FilteredElementCollector(doc, doc.ActiveView.Id).WhereElementIsNotElementType())
                {
                    var data = new SelectionFilterData(doc, element);
                    if (!data.IsSelectable) continue;
                    if (filter.IsNotEmpty() && data.DescriptionProperty.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) < 0) continue;
                    SelectionFilterData entry;
                    if (entries.TryGetValue(data.GetComparisonKey(), out entry)) entry.Elements.Add(element);
                    else entries.Add(data.GetComparisonKey(), data);
                }
            }
            FilteredElements = grouping.SortType == SortType.SortByDouble
                ? entries.Values.CustomSort<SelectionFilterData, double>(grouping.SortColumn, grouping.SortDirection)
                : entries.Values.CustomSort<SelectionFilterData, string>(grouping.SortColumn, grouping.SortDirection);
            return FilteredElements;
        }

        public void AddElements(ICollection<ElementId> ids) { if (ids.Count > 0) ModelHasChanged = true; }

        public void RemoveElements(ICollection<ElementId> ids)
        {
            if (ids.Count == 0) return;
            SelectedElements.RemoveAll(e => ids.Contains(e.Id));
            ModelHasChanged = true;
        }

        public void ModifyElements(ICollection<ElementId> ids) { if (ids.Count > 0) ModelHasChanged = true; }

        public void SaveSettings()
        {
            ResourceMgr.UiModelessModel = JsonConvert.SerializeObject(UiModel);
            ResourceMgr.SaveProperties();
        }

        public void Cleanup()
        {
            FilteredElements = new List<SelectionFilterData>();
            SelectedElements = new List<Element>();
        }
    }
}
