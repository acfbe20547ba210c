// Stand-in for the Revit API (Autodesk.Revit.DB): views keep temporarily isolated elements, graphic overrides, hidden
// categories and their view template.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType { FloorPlan, Elevation, Section, ThreeD, CeilingPlan, EngineeringPlan, AreaPlan, DrawingSheet }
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
        public OverrideGraphicSettings SetHalftone(bool halftone) => this;
    }

    public class View3D : View { View3D() { ViewType = ViewType.ThreeD; } }
    /// <summary>A schedule (see Schedule.cs): its definition and its table.</summary>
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
    }

    public class ViewSheet : View
    {
        ViewSheet() { ViewType = ViewType.DrawingSheet; }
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
