// Stand-in for the Revit API (Autodesk.Revit.DB): views keep temporarily isolated elements and graphic overrides.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum ViewType { FloorPlan, Elevation, Section, ThreeD }
    public enum TemporaryViewMode { TemporaryHideIsolate }

    public class View : Element
    {
        HashSet<ElementId> _isolated;
        internal readonly Dictionary<ElementId, OverrideGraphicSettings> Overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        public ViewType ViewType { get; internal set; } = ViewType.FloorPlan;

        internal bool IsElementHidden(ElementId id) => _isolated != null && !_isolated.Contains(id);
        public void IsolateElementsTemporary(ICollection<ElementId> ids) { _isolated = new HashSet<ElementId>(ids); }
        public void DisableTemporaryViewMode(TemporaryViewMode mode) { _isolated = null; }
        public void SetElementOverrides(ElementId id, OverrideGraphicSettings ogs) { Document?.CheckModifiable(); Overrides[id] = ogs; Touch(); }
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
