// Stand-in for the Revit API (Autodesk.Revit.DB): views keep hidden categories, hidden/isolated elements and graphic overrides.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, ProjectBrowser, Report, DraftingView, Legend, EngineeringPlan, AreaPlan, Section, Detail, CostReport, LoadsReport, PresureLossReport, ColumnSchedule, PanelSchedule, Walkthrough, Rendering, SystemBrowser, Internal }
    public enum TemporaryViewMode { TemporaryHideIsolate, RevealHiddenElements, WorksharingDisplay, RevealConstraints, TemporaryViewProperties }

    public class View : Element
    {
        internal readonly HashSet<int> HiddenCategories = new HashSet<int>();
        internal readonly HashSet<ElementId> HiddenElements = new HashSet<ElementId>();
        internal HashSet<ElementId> Isolated;
        internal readonly Dictionary<ElementId, OverrideGraphicSettings> Overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        public ViewType ViewType { get; set; } = ViewType.FloorPlan;
        public bool IsTemplate { get; set; }
        public int Scale { get; set; } = 100;
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ ViewDirection { get; set; } = XYZ.BasisZ;
        public XYZ UpDirection { get; set; } = XYZ.BasisY;
        public XYZ RightDirection { get; set; } = XYZ.BasisX;
        public BoundingBoxXYZ CropBox { get; set; } = new BoundingBoxXYZ();

        public bool GetCategoryHidden(ElementId categoryId) => HiddenCategories.Contains(categoryId.IntegerValue);
        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            Document?.CheckModifiable();
            if (hide) HiddenCategories.Add(categoryId.IntegerValue); else HiddenCategories.Remove(categoryId.IntegerValue);
            Touch();
        }
        public void HideElements(ICollection<ElementId> ids) { Document?.CheckModifiable(); foreach (var i in ids) HiddenElements.Add(i); Touch(); }
        public void UnhideElements(ICollection<ElementId> ids) { Document?.CheckModifiable(); foreach (var i in ids) HiddenElements.Remove(i); Touch(); }
        internal bool IsElementHidden(ElementId id)
        {
            if (HiddenElements.Contains(id) || (Isolated != null && !Isolated.Contains(id))) return true;
            var e = Document?.GetElement(id);
            return e?.Category != null && GetCategoryHidden(e.Category.Id);
        }
        public void IsolateElementsTemporary(ICollection<ElementId> ids) { Isolated = new HashSet<ElementId>(ids); }
        public void DisableTemporaryViewMode(TemporaryViewMode mode) { if (mode == TemporaryViewMode.TemporaryHideIsolate) Isolated = null; }
        /// <summary>Stand-in's own: the ids isolated in this view, or null.</summary>
        public ICollection<ElementId> GetIsolatedElementIds() => Isolated?.ToList();
        public void SetElementOverrides(ElementId id, OverrideGraphicSettings ogs) { Document?.CheckModifiable(); Overrides[id] = ogs; Touch(); }
        public OverrideGraphicSettings GetElementOverrides(ElementId id) { OverrideGraphicSettings o; return Overrides.TryGetValue(id, out o) ? o : new OverrideGraphicSettings(); }
    }
    public class View3D : View { public bool IsSectionBoxActive { get; set; } public bool IsPerspective => false; }
    public class ViewPlan : View { }
    public class ViewSheet : View
    {
        public string SheetNumber { get { return LookupParameter("Sheet Number")?.AsString() ?? ""; } set { AddParameter("Sheet Number", value); Touch(); } }
    }
    public class ViewSchedule : View { }

    public class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public Color SurfaceForegroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public Color CutLineColor { get; private set; } = Color.InvalidColorValue;
        public int Transparency { get; private set; }
        public bool Halftone { get; private set; }
        public OverrideGraphicSettings SetProjectionLineColor(Color c) { ProjectionLineColor = c; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color c) { SurfaceForegroundPatternColor = c; return this; }
        public OverrideGraphicSettings SetCutLineColor(Color c) { CutLineColor = c; return this; }
        public OverrideGraphicSettings SetSurfaceTransparency(int t) { Transparency = t; return this; }
        public OverrideGraphicSettings SetHalftone(bool h) { Halftone = h; return this; }
    }
}
