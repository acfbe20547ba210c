// Stand-in for the Revit API (Autodesk.Revit.DB): views keep temporarily isolated elements, graphic overrides, hidden
// categories and their view template; a view's crop box is its box; views are duplicated, and a template's hidden
// categories applied; two views of one type (in one assembly) can't share a name. 3D views keep a section box and an
// orientation; sheets their outline.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType { FloorPlan, Elevation, Section, ThreeD, CeilingPlan, EngineeringPlan, AreaPlan, DrawingSheet, ProjectBrowser, Schedule, Legend }
    public enum TemporaryViewMode { TemporaryHideIsolate }
    public enum ViewDuplicateOption { Duplicate, WithDetailing }

    public class View : Element
    {
        HashSet<ElementId> _isolated;
        internal readonly Dictionary<ElementId, OverrideGraphicSettings> Overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        internal readonly HashSet<ElementId> HiddenCategories = new HashSet<ElementId>();

        public ViewType ViewType { get; internal set; } = ViewType.FloorPlan;
        public ElementId ViewTemplateId { get; internal set; } = ElementId.InvalidElementId;
        public bool IsTemplate { get; internal set; }
        public SketchPlane SketchPlane { get; set; }
        /// <summary>Towards the viewer: up for plans, 3D and sheets and the views of the model file; an elevation's looks
        /// back at its marker.</summary>
        public XYZ ViewDirection { get; internal set; } = XYZ.BasisZ;
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        /// <summary>Up the screen: north in plans, up in the other views; right is across them.</summary>
        public XYZ UpDirection => Math.Abs(ViewDirection.Z) > 0.5 ? XYZ.BasisY : XYZ.BasisZ;
        public XYZ RightDirection => UpDirection.CrossProduct(ViewDirection);
        public ElementId AssociatedAssemblyInstanceId => IdParameter("Assembly");
        public string ViewName { get => Name; set => Name = value; }
        internal bool CropActive;
        /// <summary>The crop region: the view's box (a copy: setting it takes a new box).</summary>
        public BoundingBoxXYZ CropBox { get => Copy(Box ?? new BoundingBoxXYZ()); set { var old = Box; Change(() => Box = Copy(value), () => Box = old); } }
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
        /// <summary>The view's scale (1:Scale), from its "Scale" parameter; 100 when it has none.</summary>
        public int Scale => LookupParameter("Scale")?.AsInteger() is int s && s > 0 ? s : 100;
        /// <summary>A name another view of its type (in its assembly) holds is refused, as Revit does.</summary>
        internal override void CheckName(string name)
        {
            if (Document != null && !(this is ViewSheet) && Document.Elements.OfType<View>().Any(v => v != this && v.Name == name && v.ViewType == ViewType && v.AssociatedAssemblyInstanceId == AssociatedAssemblyInstanceId))
                throw new ArgumentException("Name must be unique: " + name);
        }
        /// <summary>A copy of the view (same class, type, level, template, hidden categories, crop box) named "name Copy n".</summary>
        public ElementId Duplicate(ViewDuplicateOption option)
        {
            var copy = (View)Activator.CreateInstance(GetType(), true);
            copy.ViewType = ViewType; copy.LevelId = LevelId; copy.Category = Category; copy.ViewTemplateId = ViewTemplateId; copy.Box = Box;
            foreach (var p in _params) copy.AddParameter(p.Definition.Name, p.Raw);
            copy.HiddenCategories.UnionWith(HiddenCategories);
            Document.Add(copy);
            var n = 1;
            while (Document.Elements.OfType<View>().Any(v => v.Name == Name + " Copy " + n)) n++;
            copy.Name = Name + " Copy " + n;
            return copy.Id;
        }
        /// <summary>Takes on the template's view settings: of those, the stand-in keeps the hidden categories.</summary>
        public void ApplyViewTemplateParameters(View template)
        {
            foreach (var c in template.HiddenCategories) SetCategoryHidden(c, true);
        }

        internal bool IsElementHidden(Element e) => (_isolated != null && !_isolated.Contains(e.Id)) || (e.Category != null && HiddenCategories.Contains(e.Category.Id))
            || (e.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_SectionBox && !(this is View3D v && v.SectionActive)) || HiddenElements.Contains(e.Id);
        internal readonly HashSet<ElementId> HiddenElements = new HashSet<ElementId>();
        public void HideElements(ICollection<ElementId> ids) => SetHidden(ids, true);
        public void UnhideElements(ICollection<ElementId> ids) => SetHidden(ids, false);
        void SetHidden(ICollection<ElementId> ids, bool hide)
        {
            Document?.CheckModifiable();
            var changed = ids.Where(id => HiddenElements.Contains(id) != hide).ToList();
            foreach (var id in changed) if (hide) HiddenElements.Add(id); else HiddenElements.Remove(id);
            Document?.AddUndo(() => { foreach (var id in changed) if (hide) HiddenElements.Remove(id); else HiddenElements.Add(id); });
            Touch();
        }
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
        public OverrideGraphicSettings GetElementOverrides(ElementId id) { OverrideGraphicSettings ogs; return Overrides.TryGetValue(id, out ogs) ? ogs : new OverrideGraphicSettings(); }
    }

    /// <summary>The stand-in draws nothing: it keeps the line colours and weights and the transparency (the model file saves
    /// the projection line colour); the other colours are taken and dropped.</summary>
    public class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public Color CutLineColor { get; private set; } = Color.InvalidColorValue;
        public int ProjectionLineWeight { get; private set; } = -1;
        public int CutLineWeight { get; private set; } = -1;
        public int Transparency { get; private set; }
        public OverrideGraphicSettings SetProjectionLineColor(Color c) { ProjectionLineColor = c; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color c) => this;
        public OverrideGraphicSettings SetCutLineColor(Color c) { CutLineColor = c; return this; }
        public OverrideGraphicSettings SetHalftone(bool halftone) => this;
        public OverrideGraphicSettings SetProjectionFillColor(Color c) => this;
        public OverrideGraphicSettings SetCutFillColor(Color c) => this;
        public OverrideGraphicSettings SetProjectionLineWeight(int w) { ProjectionLineWeight = w; return this; }
        public OverrideGraphicSettings SetCutLineWeight(int w) { CutLineWeight = w; return this; }
        public OverrideGraphicSettings SetSurfaceTransparency(int t) { Transparency = t; return this; }
    }

    /// <summary>A section, an elevation or an assembly's detail view.</summary>
    public class ViewSection : View { internal ViewSection() { ViewType = ViewType.Section; } }
    /// <summary>A schedule lists the elements (not types) of the category its "ScheduleCategory" parameter names, one column for
    /// each parameter its "ScheduleFields" parameter names (comma-separated; "Name": the element's name, in the export);
    /// its definition and table: Schedule.cs.</summary>
    public class ViewSchedule : View
    {
        internal readonly Dictionary<Tuple<SectionType, int, int>, string> TextCells = new Dictionary<Tuple<SectionType, int, int>, string>();
        ScheduleDefinition _definition;
        public ScheduleDefinition Definition => _definition ?? (_definition = new ScheduleDefinition(this));
        public bool IsTitleblockRevisionSchedule => false;
        public TableData GetTableData() => new TableData(this);
        public string GetCellText(SectionType sectionType, int row, int column) => GetTableData().GetSectionData(sectionType).GetCellText(row, column);
        /// <summary>The elements (not types) of the schedule's category, in model order.</summary>
        internal List<Element> Contents() => Document.Elements.Where(e => !(e is ElementType) && e.Category != null && e.Category.Id == Definition.CategoryId).ToList();
        /// <summary>Writes the title, the column headers and a row for each element, quoted, comma-separated.</summary>
        public void Export(string folder, string name, ViewScheduleExportOptions options)
        {
            BuiltInCategory bic;
            Enum.TryParse(LookupParameter("ScheduleCategory")?.AsString() ?? "", out bic);
            var fields = (LookupParameter("ScheduleFields")?.AsString() ?? "Name").Split(',');
            var lines = new List<string> { Quote(Name), string.Join(",", fields.Select(Quote)) };
            foreach (var e in Document.Elements.Where(x => !(x is ElementType) && x.Category?.Id.IntegerValue == (int)bic))
                lines.Add(string.Join(",", fields.Select(f => Quote(f == "Name" ? e.Name : e.LookupParameter(f)?.AsValueString() ?? ""))));
            System.IO.File.WriteAllLines(System.IO.Path.Combine(folder, name), lines);
        }
        static string Quote(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";
    }
    public class ViewScheduleExportOptions { }

    public enum ViewFamily { Invalid, Elevation, ThreeDimensional }
    /// <summary>A view type; its family from its "ViewFamily" parameter (e.g. "Elevation").</summary>
    public class ViewFamilyType : ElementType
    {
        public ViewFamily ViewFamily { get { ViewFamily f; return Enum.TryParse(LookupParameter("ViewFamily")?.AsString(), out f) ? f : ViewFamily.Invalid; } }
    }

    /// <summary>An elevation marker: up to four elevations looking west, north, east and south (index 0 to 3). Inside a
    /// room an elevation's crop box is the room's side that it looks at, as Revit fits it to the walls.</summary>
    public class ElevationMarker : Element
    {
        static readonly XYZ[] Looks = { -XYZ.BasisX, XYZ.BasisY, XYZ.BasisX, -XYZ.BasisY };
        int _scale;
        public static ElevationMarker CreateElevationMarker(Document doc, ElementId viewFamilyTypeId, XYZ origin, int initialViewScale)
        {
            if ((doc.GetElement(viewFamilyTypeId) as ViewFamilyType)?.ViewFamily != ViewFamily.Elevation) throw new ArgumentException("viewFamilyTypeId is not an elevation view type.");
            var marker = new ElevationMarker { Category = Category.Get(BuiltInCategory.OST_Elev), TypeId = viewFamilyTypeId, Location = new LocationPoint(origin), _scale = initialViewScale };
            doc.Add(marker);
            return marker;
        }
        public int MaximumViewCount => 4;
        public ViewSection CreateElevation(Document doc, ElementId viewPlanId, int index)
        {
            var plan = doc.GetElement(viewPlanId) as View;
            if (plan == null || (plan.ViewType != ViewType.FloorPlan && plan.ViewType != ViewType.CeilingPlan)) throw new ArgumentException("viewPlanId is not a plan view.");
            var origin = ((LocationPoint)Location).Point;
            var look = Looks[index];
            var view = new ViewSection { ViewType = ViewType.Elevation, Category = Category.Get(BuiltInCategory.OST_Views), LevelId = plan.LevelId, Origin = origin, ViewDirection = -look };
            view.AddParameter("Marker", Id);
            view.AddParameter("Scale", _scale);
            var room = doc.Elements.OfType<SpatialElement>().FirstOrDefault(r => r.Contains(origin));
            if (room != null)
            {
                var b = room.Box;
                var across = look.X != 0 ? b.Max.Y - b.Min.Y : b.Max.X - b.Min.X;
                var size = new XYZ(across, b.Max.Z - b.Min.Z, 0);
                view.Box = new BoundingBoxXYZ { Min = size * -0.5, Max = size * 0.5 };
            }
            doc.Add(view);
            var n = 1;
            while (doc.Elements.OfType<View>().Any(v => v.Name == "Elevation " + n)) n++;
            view.Name = "Elevation " + n;
            return view;
        }
    }

    public class View3D : View
    {
        internal View3D() { ViewType = ViewType.ThreeD; }
        /// <summary>A new 3D view of the 3D view type.</summary>
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            if ((document.GetElement(viewFamilyTypeId) as ViewFamilyType)?.ViewFamily != ViewFamily.ThreeDimensional) throw new ArgumentException("viewFamilyTypeId is not a 3D view type.");
            var view = new View3D { Category = Category.Get(BuiltInCategory.OST_Views), TypeId = viewFamilyTypeId };
            document.Add(view);
            view.Name = "{3D} " + view.Id.IntegerValue;
            return view;
        }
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
        /// <summary>A new sheet with an instance of the title block type on it (as large as the type's box, the sheet's size).</summary>
        public static ViewSheet Create(Document doc, ElementId titleBlockTypeId)
        {
            var sheet = new ViewSheet { Category = Category.Get(BuiltInCategory.OST_Sheets) };
            doc.Add(sheet);
            sheet.Name = "Sheet " + sheet.Id.IntegerValue;
            sheet.AddParameter(nameof(BuiltInParameter.SHEET_NUMBER), sheet.Id.IntegerValue.ToString());
            if (titleBlockTypeId != ElementId.InvalidElementId)
                doc.Add(new FamilyInstance { Category = Category.Get(BuiltInCategory.OST_TitleBlocks), TypeId = titleBlockTypeId, OwnerViewId = sheet.Id, Name = doc.GetElement(titleBlockTypeId)?.Name ?? "", Box = doc.GetElement(titleBlockTypeId)?.Box });
            return sheet;
        }
    }
}
