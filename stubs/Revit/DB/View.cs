// Stand-in for the Revit API (Autodesk.Revit.DB): views keep temporarily isolated elements, graphic overrides, hidden
// categories and their view template.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum ViewType { FloorPlan, Elevation, Section, ThreeD }
    public enum TemporaryViewMode { TemporaryHideIsolate }

    public class View : Element
    {
        HashSet<ElementId> _isolated;
        internal readonly Dictionary<ElementId, OverrideGraphicSettings> Overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        internal readonly HashSet<ElementId> HiddenCategories = new HashSet<ElementId>();

        public ViewType ViewType { get; internal set; } = ViewType.FloorPlan;
        public ElementId ViewTemplateId { get; internal set; } = ElementId.InvalidElementId;

        internal bool IsElementHidden(Element e) => (_isolated != null && !_isolated.Contains(e.Id)) || (e.Category != null && HiddenCategories.Contains(e.Category.Id));
        public bool GetCategoryHidden(ElementId categoryId) => HiddenCategories.Contains(categoryId);
        /// <summary>Project information has no graphics: it is the one category a view cannot hide.</summary>
        public bool CanCategoryBeHidden(ElementId categoryId) => categoryId.IntegerValue != (int)BuiltInCategory.OST_ProjectInformation;
        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            if (!CanCategoryBeHidden(categoryId)) throw new ArgumentException("This category cannot be hidden in the view.");
            Document?.CheckModifiable();
            if (hide == GetCategoryHidden(categoryId)) return;
            if (hide) HiddenCategories.Add(categoryId); else HiddenCategories.Remove(categoryId);
            Document?.AddUndo(() => { if (hide) HiddenCategories.Remove(categoryId); else HiddenCategories.Add(categoryId); });
            Touch();
        }
        public void IsolateElementsTemporary(ICollection<ElementId> ids) { _isolated = new HashSet<ElementId>(ids); }
        public void DisableTemporaryViewMode(TemporaryViewMode mode) { _isolated = null; }
        public void SetElementOverrides(ElementId id, OverrideGraphicSettings ogs)
        {
            Document?.CheckModifiable();
            OverrideGraphicSettings old;
            var had = Overrides.TryGetValue(id, out old);
            Overrides[id] = ogs;
            Document?.AddUndo(() => { if (had) Overrides[id] = old; else Overrides.Remove(id); });
            Touch();
        }
    }

    /// <summary>The stand-in draws nothing: of the colours only the projection line colour is kept (the model file saves it).</summary>
    public class OverrideGraphicSettings
    {
        internal Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public OverrideGraphicSettings SetProjectionLineColor(Color c) { ProjectionLineColor = c; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color c) => this;
        public OverrideGraphicSettings SetCutLineColor(Color c) => this;
    }
}
