using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;

namespace Altavan.RevitXT.Library.Extensions
{
    using Family = Autodesk.Revit.DB.Family; // the namespaces Altavan.RevitXT.Family and .View would be found first
    using View = Autodesk.Revit.DB.View;

    /// <summary>
    /// The document's elements by kind and name, and the elements the add-in creates or deletes in it.
    /// </summary>
    public static class DocumentExtensions
    {
        public static Element GetById(this Document doc, ElementId id) => doc.GetElement(id);

        public static List<Element> GetById(this Document doc, ElementId[] ids) => ids.Select(doc.GetElement).Where(e => e != null).ToList();

        public static Element GetElementFromDocument(this Document doc, ElementId id) => doc.GetElement(id);

        public static Element GetElementFromDocument(this Document doc, Reference reference) => doc.GetElement(reference);

        public static Units MyUnits(this Document doc) => doc.GetUnits();

        public static void RegenerateDocument(this Document doc) => doc.Regenerate();

        public static void DeleteElement(this Document doc, Element element) => doc.Delete(element.Id);

        public static void DeleteElement(this Document doc, ElementId id) => doc.Delete(id);

        public static Level CreateLevel(this Document doc, double elevation) => Level.Create(doc, elevation);

        public static Line CreateNewLine(this Document doc, XYZ start, XYZ end, bool bound) => bound ? Line.CreateBound(start, end) : Line.CreateUnbound(start, end - start);

        public static Line CreateNewLineBound(this Document doc, XYZ start, XYZ end) => Line.CreateBound(start, end);

        public static SketchPlane CreateNewSketchPlane(this Document doc, Plane plane) => SketchPlane.Create(doc, plane);

        /// <summary>
        /// A new sheet with the title block type of that name (none when there is no such type).
        /// </summary>
        public static ViewSheet CreateNewSheet(this Document doc, string titleBlockName)
        {
            var type = doc.GetFamilySymbols(BuiltInCategory.OST_TitleBlocks).FirstOrDefault(t => t.Name.IsEqualTo(titleBlockName));
            return ViewSheet.Create(doc, type?.Id ?? ElementId.InvalidElementId);
        }

        static IEnumerable<T> Of<T>(Document doc) where T : Element => new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>();

        public static List<Element> GetFromModel(this Document doc, BuiltInCategory bic) => Selection.GetFromModel(doc, bic);

        public static List<Element> GetFromModel(this Document doc, BuiltInCategory[] bics) => Selection.GetFromModel(doc, bics);

        public static List<FamilySymbol> GetSymbols(this Document doc) => Selection.GetSymbols(doc);

        public static List<Element> GetFamilies(this Document doc, BuiltInCategory bic) => Selection.GetFamilies(doc, bic);

        public static Family GetFamily(this Document doc, string name) => Of<Family>(doc).FirstOrDefault(f => f.Name.IsEqualTo(name));

        public static List<Element> GetFamilySymbols(this Document doc, BuiltInCategory bic) => Selection.GetSymbols(doc, new[] { bic }).Cast<Element>().ToList();

        public static List<FloorType> GetFloorTypes(this Document doc) => Of<FloorType>(doc).ToList();

        /// <summary>
        /// The document's levels, lowest first.
        /// </summary>
        public static List<Level> GetLevels(this Document doc) => Of<Level>(doc).OrderBy(l => l.Elevation).ToList();

        public static List<TextNoteType> GetTextNoteTypes(this Document doc) => Of<TextNoteType>(doc).ToList();

        public static Level GetLevelByName(this Document doc, string name) => Of<Level>(doc).FirstOrDefault(l => l.Name.IsEqualTo(name));

        /// <summary>
        /// The highest level at or below the point; the lowest level when the point is below them all.
        /// </summary>
        public static Level GetLevelByPoint(this Document doc, XYZ point)
        {
            var levels = Of<Level>(doc).OrderBy(l => l.Elevation).ToList();
            return levels.LastOrDefault(l => l.Elevation <= point.Z) ?? levels.FirstOrDefault();
        }

        public static Phase GetPhaseByName(this Document doc, string name) => Of<Phase>(doc).FirstOrDefault(p => p.Name.IsEqualTo(name));

        public static List<View> GetAllViewsAndTemplates(this Document doc) => Of<View>(doc).ToList();

        public static List<View> GetAllSheets(this Document doc) => Of<ViewSheet>(doc).Where(s => !s.IsTemplate).Cast<View>().ToList();

        /// <summary>
        /// The schedules (not templates) by name.
        /// </summary>
        public static Dictionary<string, View> GetSchedules(this Document doc)
        {
            var schedules = new Dictionary<string, View>();
            foreach (var s in Of<ViewSchedule>(doc).Where(s => !s.IsTemplate && !schedules.ContainsKey(s.Name)))
                schedules.Add(s.Name, s);
            return schedules;
        }

        /// <summary>
        /// The viewports by their element id.
        /// </summary>
        public static Dictionary<int, Viewport> GetViewports(this Document doc) => Of<Viewport>(doc).ToDictionary(v => v.Id.IntegerValue);

        /// <summary>
        /// The area plan of the highest level at or below the height; null when there is none.
        /// </summary>
        public static View GetAreaView(this Document doc, double z) => Of<View>(doc)
            .Where(v => v.ViewType == ViewType.AreaPlan && !v.IsTemplate && doc.GetElement(v.LevelId) is Level l && l.Elevation <= z)
            .OrderByDescending(v => ((Level)doc.GetElement(v.LevelId)).Elevation).FirstOrDefault();

        /// <summary>
        /// The 3D view of that name, or else the first 3D view; null when there is none.
        /// </summary>
        public static View GetDefault3DView(this Document doc, string name)
        {
            var views = Of<View>(doc).Where(v => v.ViewType == ViewType.ThreeD && !v.IsTemplate).ToList();
            return views.FirstOrDefault(v => v.Name.IsEqualTo(name)) ?? views.FirstOrDefault();
        }

        /// <summary>
        /// The title blocks placed on the sheet (the sheet of that number when the sheet is not given).
        /// </summary>
        public static List<FamilyInstance> GetTitleBlocks(this Document doc, View sheet, string sheetNumber)
        {
            var sheetId = sheet?.Id ?? Of<ViewSheet>(doc).FirstOrDefault(s => s.get_Parameter(BuiltInParameter.SHEET_NUMBER)?.AsString() == sheetNumber)?.Id;
            return Of<FamilyInstance>(doc).Where(f => f.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_TitleBlocks && f.OwnerViewId == sheetId).ToList();
        }

        /// <summary>
        /// The Revit session the document is open in.
        /// </summary>
        public static Autodesk.Revit.UI.UIApplication GetUiApplication(this Document doc) => new Autodesk.Revit.UI.UIApplication(doc.Application);

        /// <summary>
        /// A new isometric 3D view of the document's 3D view type, named so.
        /// </summary>
        public static View3D Create3DView(this Document doc, string name)
        {
            var type = Of<ViewFamilyType>(doc).FirstOrDefault(t => t.ViewFamily == ViewFamily.ThreeDimensional);
            var view = View3D.CreateIsometric(doc, type?.Id ?? ElementId.InvalidElementId);
            view.Name = name;
            return view;
        }

        /// <summary>
        /// A pipe of the type and system between the points, on the lowest level.
        /// </summary>
        public static Autodesk.Revit.DB.Plumbing.Pipe CreatePipe(this Document doc, XYZ start, XYZ end, Autodesk.Revit.DB.Plumbing.PipeType pipeType, ElementId systemTypeId) =>
            Autodesk.Revit.DB.Plumbing.Pipe.Create(doc, systemTypeId, pipeType.Id, doc.GetLevels().FirstOrDefault()?.Id ?? ElementId.InvalidElementId, start, end);

        public static SelectionFilterElement GetSelectionFilterElement(this Document doc, string name) => Of<SelectionFilterElement>(doc).FirstOrDefault(f => f.Name.IsEqualTo(name));

        public static ParameterFilterElement GetViewFilterElement(this Document doc, string name) => Of<ParameterFilterElement>(doc).FirstOrDefault(f => f.Name.IsEqualTo(name));

        /// <summary>
        /// The user worksets of a workshared document.
        /// </summary>
        public static List<Workset> GetWorksets(this Document doc) => new FilteredWorksetCollector(doc).OfKind(WorksetKind.UserWorkset).ToWorksets().ToList();

        /// <summary>
        /// The box round the selected elements in the active view.
        /// </summary>
        public static BoundingBoxXYZ GetBoundingBox(this Document doc, Autodesk.Revit.UI.Selection.Selection selection) => selection.GetBoundingBox(doc.ActiveView, doc);
    }
}
