// Stand-in for the Revit API (Autodesk.Revit.DB): views keep temporarily isolated elements, graphic overrides, hidden
// categories and their view template, a crop box; 3D views a section box and an orientation; sheets their outline.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType { FloorPlan, Elevation, Section, ThreeD, CeilingPlan, EngineeringPlan, AreaPlan, DrawingSheet, Schedule, Legend }
    public enum TemporaryViewMode { TemporaryHideIsolate }

    public class View : Element
    {
        HashSet<ElementId> _isolated;
        internal readonly Dictionary<ElementId, OverrideGraphicSettings> Overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        internal readonly HashSet<ElementId> HiddenCategories = new HashSet<ElementId>();

        public ViewType ViewType { get; internal set; } = ViewType.FloorPlan;
        public ElementId ViewTemplateId { get; internal set; } = ElementId.InvalidElementId;
        public bool IsTemplate { get; internal set; }
        public SketchPlane SketchPlane { get; set; }
        /// <summary>Towards the viewer: up for plans, 3D and sheets (the stand-in's other views look the same way).</summary>
        public XYZ ViewDirection => XYZ.BasisZ;
        public XYZ Origin => XYZ.Zero;
        public ElementId AssociatedAssemblyInstanceId => IdParameter("Assembly");
        public string ViewName { get => Name; set => Name = value; }
        internal BoundingBoxXYZ Crop = new BoundingBoxXYZ();
        internal bool CropActive;
        /// <summary>The crop region (a copy: setting it takes a new box).</summary>
        public BoundingBoxXYZ CropBox { get => Copy(Crop); set { var old = Crop; Change(() => Crop = Copy(value), () => Crop = old); } }
        public bool CropBoxActive { get => CropActive; set { var old = CropActive; Change(() => CropActive = value, () => CropActive = old); } }
        /// <summary>The project's sun and shadow settings element.</summary>
        public SunAndShadowSettings SunAndShadowSettings => Document?.Elements.OfType<SunAndShadowSettings>().FirstOrDefault();
        /// <summary>Shows the view's work plane: nothing to draw in the stand-in.</summary>
        public void ShowActiveWorkPlane() { }
        internal static BoundingBoxXYZ Copy(BoundingBoxXYZ b) => new BoundingBoxXYZ { Min = b.Min, Max = b.Max };
        /// <summary>Stand-in's own: a view setting changed inside the open transaction, and how to take it back.</summary>
        internal void Change(Action apply, Action undo)
        {
            Document?.CheckModifiable();
            apply();
            Document?.AddUndo(undo);
            Touch();
        }

        internal bool IsElementHidden(Element e) => (_isolated != null && !_isolated.Contains(e.Id)) || (e.Category != null && HiddenCategories.Contains(e.Category.Id))
            || (e.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_SectionBox && !(this is View3D v && v.SectionActive));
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
        public OverrideGraphicSettings GetElementOverrides(ElementId id) { OverrideGraphicSettings o; return Overrides.TryGetValue(id, out o) ? o : new OverrideGraphicSettings(); }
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

    /// <summary>The stand-in draws nothing: of the colours only the projection line colour is kept (the model file saves it), and the surface transparency.</summary>
    public class OverrideGraphicSettings
    {
        internal Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public OverrideGraphicSettings SetProjectionLineColor(Color c) { ProjectionLineColor = c; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color c) => this;
        public OverrideGraphicSettings SetCutLineColor(Color c) => this;
        public OverrideGraphicSettings SetHalftone(bool halftone) => this;
        public int Transparency { get; private set; }
        public OverrideGraphicSettings SetSurfaceTransparency(int transparency) { Transparency = transparency; return this; }
    }

    public class View3D : View
    {
        View3D() { ViewType = ViewType.ThreeD; }
        internal bool Perspective, SectionActive;
        internal BoundingBoxXYZ Section = new BoundingBoxXYZ();
        internal ViewOrientation3D Orientation = new ViewOrientation3D(XYZ.Zero, XYZ.BasisY, -XYZ.BasisZ);
        public bool IsPerspective => Perspective;
        /// <summary>While it is off, the view's section box element (category OST_SectionBox, owned by the view) is not shown.</summary>
        public bool IsSectionBoxActive { get => SectionActive; set { var old = SectionActive; Change(() => SectionActive = value, () => SectionActive = old); } }
        public BoundingBoxXYZ GetSectionBox() => Copy(Section);
        /// <summary>Sets the box and turns the section box on.</summary>
        public void SetSectionBox(BoundingBoxXYZ box)
        {
            var old = Section; var wasActive = SectionActive;
            Change(() => { Section = Copy(box); SectionActive = true; }, () => { Section = old; SectionActive = wasActive; });
        }
        public ViewOrientation3D GetOrientation() => Orientation;
        public void SetOrientation(ViewOrientation3D orientation) { var old = Orientation; Change(() => Orientation = orientation, () => Orientation = old); }
    }

    /// <summary>Where a 3D view's eye is, which way is up, and which way it looks.</summary>
    public class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection) { EyePosition = eyePosition; UpDirection = upDirection; ForwardDirection = forwardDirection; }
        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
    }

    /// <summary>The sun's place (radians) in each frame of a sun study; one frame unless the model file lists more.</summary>
    public class SunAndShadowSettings : Element
    {
        public int ActiveFrame => LookupParameter("ActiveFrame")?.AsInteger() ?? 0;
        public double GetFrameAltitude(int frame) => LookupParameter("Altitude")?.AsDouble() ?? 0;
        public double GetFrameAzimuth(int frame) => LookupParameter("Azimuth")?.AsDouble() ?? 0;
    }

    public class UV
    {
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }
    public class BoundingBoxUV
    {
        internal BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; }
        public UV Max { get; }
    }
    public class ViewSchedule : View { }

    public class ViewSheet : View
    {
        ViewSheet() { ViewType = ViewType.DrawingSheet; AddParameter(nameof(BuiltInParameter.SHEET_NAME), null); }
        internal override Parameter NameParameter => get_Parameter(BuiltInParameter.SHEET_NAME);
        /// <summary>The paper: the sheet's own box (model file "box"), else its title block's.</summary>
        public BoundingBoxUV Outline
        {
            get
            {
                var b = Box ?? Document?.Elements.FirstOrDefault(e => e.OwnerViewId == Id && e.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_TitleBlocks)?.Box ?? new BoundingBoxXYZ();
                return new BoundingBoxUV(b.Min.X, b.Min.Y, b.Max.X, b.Max.Y);
            }
        }
        /// <summary>A new sheet with an instance of the title block type on it.</summary>
        public static ViewSheet Create(Document doc, ElementId titleBlockTypeId)
        {
            var sheet = new ViewSheet { Category = Category.Get(BuiltInCategory.OST_Sheets) };
            doc.Add(sheet);
            sheet.Name = "Sheet " + sheet.Id.IntegerValue;
            sheet.AddParameter(nameof(BuiltInParameter.SHEET_NUMBER), sheet.Id.IntegerValue.ToString());
            if (titleBlockTypeId != ElementId.InvalidElementId)
                doc.Add(new FamilyInstance { Category = Category.Get(BuiltInCategory.OST_TitleBlocks), TypeId = titleBlockTypeId, OwnerViewId = sheet.Id, Name = doc.GetElement(titleBlockTypeId)?.Name ?? "" });
            return sheet;
        }
    }
}
