using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Data;

namespace Altavan.RevitXT.Library.Extensions
{
    using Family = Autodesk.Revit.DB.Family; // the namespaces Altavan.RevitXT.Family and .View would be found first
    using View = Autodesk.Revit.DB.View;
    using Selection = Autodesk.Revit.UI.Selection.Selection;
    using Material = Autodesk.Revit.DB.Material; // Altavan.RevitXT.Library.Material would be found first

    /// <summary>
    /// Elements, their parameters, views, selections and categories.
    /// </summary>
    public static class ElemExtensions
    {
        /// <summary>
        /// A parameter with a value; for text, a non-empty one.
        /// </summary>
        public static bool ParamHasValue(this Parameter p)
        {
            return p.HasValue && (p.StorageType != StorageType.String || !string.IsNullOrEmpty(p.AsString()));
        }

        public static List<Element> GetElements(this Selection selection, Document doc) => selection.GetElementIds().Select(doc.GetElement).Where(e => e != null).ToList();

        public static Level GetLevel(this Element element) => element.Document.GetElement(element.LevelId) as Level;

        /// <summary>
        /// The level's elevation above the project base point.
        /// </summary>
        public static double GetRelativeElevation(this Level level) => level.ProjectElevation;

        /// <summary>
        /// The point relative to the project base point.
        /// </summary>
        public static XYZ ToProjectCoordinates(this XYZ p, UIDocument uidoc) => p - BasePointPosition(uidoc.Document, false);

        /// <summary>
        /// The point relative to the survey point.
        /// </summary>
        public static XYZ ToSharedCoordinates(this XYZ p, UIDocument uidoc) => p - BasePointPosition(uidoc.Document, true);

        /// <summary>
        /// The built-in category the category is, or INVALID for one of the document's own (an imported file's, a subcategory added by the user).
        /// </summary>
        public static BuiltInCategory ToBuiltinCategory(this Category category)
        {
            var bic = (BuiltInCategory)category.Id.IntegerValue;
            return Enum.IsDefined(typeof(BuiltInCategory), bic) ? bic : BuiltInCategory.INVALID;
        }

        /// <summary>
        /// Shows or hides the category in the view, inside the open transaction, and redraws the active view;
        /// a category the view can't hide is left alone.
        /// </summary>
        public static void ToggleCategory(this View view, UIDocument uidoc, CategoryData2 category, bool visible)
        {
            if (!view.CanCategoryBeHidden(category.CategoryObj.Id)) return;
            view.SetCategoryHidden(category.CategoryObj.Id, !visible);
            uidoc.RefreshActiveView();
        }

        public static Category ToCategory(this BuiltInCategory bic, UIDocument uidoc) => uidoc.Document.Settings.Categories.get_Item(bic);

        public static Category ToCategory(this ElementId categoryId, UIDocument uidoc) => ((BuiltInCategory)categoryId.IntegerValue).ToCategory(uidoc);

        public static ParameterType GetParameterType(this string name)
        {
            ParameterType type;
            return Enum.TryParse(name, true, out type) ? type : ParameterType.Text;
        }

        // Parameters

        /// <summary>
        /// The value as the user sees it: a text, an element's name, or a number (with formatted, as Revit shows
        /// it with its unit).
        /// </summary>
        public static string ParseParameter(this Parameter p, Document doc, bool formatted = false)
        {
            if (p == null) return string.Empty;
            switch (p.StorageType)
            {
                case StorageType.String: return p.AsString() ?? string.Empty;
                case StorageType.ElementId: return doc.GetElement(p.AsElementId())?.Name ?? string.Empty;
                case StorageType.Integer: return formatted ? p.AsValueString() : p.AsInteger().ToString(CultureInfo.InvariantCulture);
                default: return formatted ? p.AsValueString() : p.AsDouble().ToString(CultureInfo.InvariantCulture);
            }
        }

        public static string ParseParameter(this Parameter p, Element element) => p.ParseParameter(element.Document);

        /// <summary>
        /// Sets a value given as text (numbers with the given decimal symbol); false when it does not fit.
        /// </summary>
        public static bool SetParameterValue(this Parameter p, object value, string decimalSymbol)
        {
            var text = (value ?? string.Empty).ToString();
            if (p.StorageType == StorageType.String) return p.Set(text);
            if (p.StorageType != StorageType.ElementId) text = text.Replace(decimalSymbol, ".");
            return p.SetValueString(text);
        }

        /// <summary>
        /// The parameter's id as text, which GetParameterFromId finds it by.
        /// </summary>
        public static string GetParameterId(this Parameter p) => p.Id.IntegerValue.ToString(CultureInfo.InvariantCulture);

        public static bool IsValueReadOnly(this Parameter p) => p.IsReadOnly;

        public static Parameter get_Parameter(this Element e, ALTAVAN_Parameter param) => Parameters.get_Parameter(e, param);

        public static bool set_Parameter(this Element e, ALTAVAN_Parameter param, string value)
        {
            var p = Parameters.get_Parameter(e, param);
            return p != null && !p.IsReadOnly && p.SetParameterValue(value, ".");
        }

        public static string ParseParameter(this Element e, BuiltInParameter bip, string defaultValue = "")
        {
            var p = e.get_Parameter(bip);
            return p == null ? defaultValue : p.ParseParameter(e.Document);
        }

        public static string GetParameter(this Element e, BuiltInParameter bip) => e.ParseParameter(bip);

        public static double GetParameterD(this Element e, BuiltInParameter bip) => e.get_Parameter(bip)?.AsDouble() ?? 0.0;

        public static bool SetParameter(this Element e, BuiltInParameter bip, object value)
        {
            var p = e.get_Parameter(bip);
            return p != null && !p.IsReadOnly && p.SetParameterValue(value, ".");
        }

        public static Parameter GetParameterByName(this Element e, string name) => e.LookupParameter(name);

        /// <summary>
        /// The element's parameter with that id (as a schedule cell names it).
        /// </summary>
        public static Parameter GetParameterObj(this Element e, ElementId parameterId) => e.GetVisibleParameters().FirstOrDefault(p => p.Id == parameterId);

        public static string GetParameter(this Element e, Parameter p) => p.ParseParameter(e.Document);

        /// <summary>
        /// The parameter of that name, or, ignoring case, a parameter named so or a built-in one of that name.
        /// </summary>
        public static Parameter GetAnyParameterByName(this Element e, string name) => e.LookupParameter(name)
            ?? e.GetVisibleParameters().FirstOrDefault(p => p.Definition.Name.IsEqualTo(name));

        /// <summary>
        /// The parameter whose id (GetParameterId) is the given one; else the one of that name.
        /// </summary>
        public static Parameter GetParameterFromId(this Element e, string name, string id) =>
            e.GetVisibleParameters().FirstOrDefault(p => p.GetParameterId() == id) ?? (name.IsEmpty() ? null : e.LookupParameter(name));

        public static string GetParameterFromType(this Element e, BuiltInParameter bip) => e.GetObjectType()?.ParseParameter(bip) ?? string.Empty;

        public static Parameter GetParameterObjFromType(this Element e, string name) => e.GetObjectType()?.LookupParameter(name);

        public static Parameter GetAnyParameterObjFromType(this Element e, string name) => e.GetObjectType()?.GetAnyParameterByName(name);

        public static List<Parameter> GetVisibleParameters(this Element e) => e.Parameters.Cast<Parameter>().ToList();

        // Names

        /// <summary>
        /// The family name: a family's own, a type's, or the type's of an instance.
        /// </summary>
        public static string GetFamilyName(this Element e)
        {
            if (e is Family) return e.Name;
            if (e is FamilyInstance fi && fi.Symbol?.Family != null) return fi.Symbol.Family.Name;
            var type = e as ElementType ?? e.GetObjectType();
            return (type as FamilySymbol)?.Family?.Name ?? type?.FamilyName ?? string.Empty;
        }

        public static string GetTypeName(this Element e) => e is ElementType ? e.Name : e.GetObjectType()?.Name ?? string.Empty;

        /// <summary>
        /// The category of a family's instances; a type's own category.
        /// </summary>
        public static Category GetFamilyCategory(this Element e) => (e as Family)?.FamilyCategory ?? e.Category;

        /// <summary>
        /// The type parameters: of a family, those of its types; of a type, its own.
        /// </summary>
        public static List<Parameter> GetFamilyParameters(this Element e) =>
            e is Family family ? family.GetFamilySymbols().SelectMany(s => s.GetVisibleParameters()).ToList() : e.GetVisibleParameters();

        public static List<FamilySymbol> GetFamilySymbols(this Family family) =>
            new FilteredElementCollector(family.Document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Where(s => s.Family?.Id == family.Id).ToList();

        /// <summary>
        /// The family's type of that name; null when it has none.
        /// </summary>
        public static FamilySymbol GetFamilySymbol(this Family family, string name) => family.GetFamilySymbols().FirstOrDefault(s => s.Name.IsEqualTo(name));

        /// <summary>
        /// The element nearest to the point along the direction, as the 3D view shows the model (the instance itself
        /// left out), and its distance (feet); none: null and 0.
        /// </summary>
        public static double GetClosestElement(this FamilyInstance fi, XYZ origin, View3D view3D, XYZ direction, out Element closestElement)
        {
            var filter = new LogicalOrFilter(new List<ElementFilter> { new ElementClassFilter(typeof(Element)) });
            var hit = new ReferenceIntersector(filter, FindReferenceTarget.Face, view3D).Find(origin, direction)
                .FirstOrDefault(h => h.GetReference().ElementId != fi.Id);
            closestElement = hit == null ? null : fi.Document.GetElement(hit.GetReference().ElementId);
            return hit?.Proximity ?? 0.0;
        }

        /// <summary>
        /// Makes the type placeable.
        /// </summary>
        public static void ActivateSymbol(this FamilySymbol symbol)
        {
            if (!symbol.IsActive) symbol.Activate();
        }

        // Rooms and spaces

        public static Room GetRoom(this Element e) => (e as FamilyInstance)?.Room;

        /// <summary>
        /// An instance's room; for another element, with atMidPoint, the room at the middle of its box.
        /// </summary>
        public static Room GetRoom(this Element e, bool atMidPoint)
        {
            var box = e.get_BoundingBox(null);
            return e.GetRoom() ?? (atMidPoint && box != null && !(e is FamilyInstance) ? e.Document.GetRoomAtPoint(box.GetMidPoint()) : null);
        }

        public static Room GetFromRoom(this Element e) => (e as FamilyInstance)?.FromRoom;

        public static Room GetToRoom(this Element e) => (e as FamilyInstance)?.ToRoom;

        /// <summary>
        /// The room the instance stands in, or else the room it opens to or from.
        /// </summary>
        public static Room GetRoomAny(this FamilyInstance fi) => fi.Room ?? fi.ToRoom ?? fi.FromRoom;

        public static Space GetSpace(this Element e) => (e as FamilyInstance)?.Space;

        public static string GetRoomDescription(this Room room) => room.Number.ConcatWith(" ", room.Name);

        public static string GetSpaceDescription(this Space space) => space.Number.ConcatWith(" ", space.Name);

        /// <summary>
        /// A room or space that is not placed: no location, or no area.
        /// </summary>
        public static bool IsUnplacedRoomOrSpace(this Element e) => e is SpatialElement s && (s.Location == null || s.Area.EQ(0));

        // Points and boxes in a view

        public static XYZ GetMinPoint(this Element e, View view) => e.get_BoundingBox(view)?.Min;

        public static XYZ GetMaxPoint(this Element e, View view) => e.get_BoundingBox(view)?.Max;

        public static XYZ GetMidPoint(this Element e, View view) => e.get_BoundingBox(view)?.GetMidPoint();

        /// <summary>
        /// The middle of the box, at the height of its bottom.
        /// </summary>
        public static XYZ get_MidCenterPoint(this Element e, View view)
        {
            var bb = e.get_BoundingBox(view);
            return bb == null ? null : new XYZ((bb.Min.X + bb.Max.X) / 2, (bb.Min.Y + bb.Max.Y) / 2, bb.Min.Z);
        }

        public static XYZ get_TopLeftPoint(this Element e, View view) => e.get_BoundingBox(view)?.GetTopLeftPt();

        public static double get_DX(this Element e, View view) { var bb = e.get_BoundingBox(view); return bb == null ? 0 : bb.Max.X - bb.Min.X; }

        public static double get_DY(this Element e, View view) { var bb = e.get_BoundingBox(view); return bb == null ? 0 : bb.Max.Y - bb.Min.Y; }

        public static double get_DZ(this Element e, View view) { var bb = e.get_BoundingBox(view); return bb == null ? 0 : bb.Max.Z - bb.Min.Z; }

        /// <summary>
        /// Where a tag or other element sits: its location point, else the middle of its box.
        /// </summary>
        public static XYZ GetLocationPoint(this Element e, View view) => (e.Location as LocationPoint)?.Point ?? e.GetMidPoint(view);

        public static XYZ GetMidPoint(this BoundingBoxXYZ bb) => new XYZ((bb.Min.X + bb.Max.X) / 2, (bb.Min.Y + bb.Max.Y) / 2, (bb.Min.Z + bb.Max.Z) / 2);

        public static XYZ GetTopLeftPt(this BoundingBoxXYZ bb) => new XYZ(bb.Min.X, bb.Max.Y, bb.Max.Z);

        public static XYZ GetStartPoint(this Curve curve) => curve.GetEndPoint(0);

        public static XYZ GetLastPoint(this Curve curve) => curve.GetEndPoint(1);

        // Changes

        public static void MoveElement(this Element e, Document doc, XYZ translation) => ElementTransformUtils.MoveElement(doc, e.Id, translation);

        public static void RotateElement(this Element e, Document doc, XYZ origin, XYZ axis, double angle) => ElementTransformUtils.RotateElement(doc, e.Id, Line.CreateBound(origin, origin + axis), angle);

        /// <summary>
        /// Brings the element's graphics up to date after a change.
        /// </summary>
        public static void UpdateGraphics(this Element e, Document doc) => doc.Regenerate();

        /// <summary>
        /// Draws the element in the colour in the view.
        /// </summary>
        public static void SetColor(this Element e, View view, byte red, byte green, byte blue) =>
            view.SetElementOverrides(e.Id, new OverrideGraphicSettings().SetProjectionLineColor(new Color(red, green, blue)));

        // Views

        /// <summary>
        /// The elements the view shows.
        /// </summary>
        public static List<Element> Elements(this View view) => new FilteredElementCollector(view.Document, view.Id).ToList();

        /// <summary>
        /// The view's work plane, or the plane through its origin facing the viewer.
        /// </summary>
        public static Plane GetSketchPlane(this View view) => view.SketchPlane?.GetPlane() ?? Plane.CreateByNormalAndOrigin(view.ViewDirection, view.Origin);

        public static void SetHalftone(this View view, Element e, bool halftone) => view.SetElementOverrides(e.Id, new OverrideGraphicSettings().SetHalftone(halftone));

        /// <summary>
        /// A sheet's number, or the number of the sheet a view or viewport is placed on.
        /// </summary>
        public static string SheetNumber(this Element e) => e.ParseParameter(e is ViewSheet ? BuiltInParameter.SHEET_NUMBER : BuiltInParameter.VIEWPORT_SHEET_NUMBER);

        /// <summary>
        /// A sheet's name, or the name of the sheet a view is placed on.
        /// </summary>
        public static string SheetName(this Element e) => e.ParseParameter(e is ViewSheet ? BuiltInParameter.SHEET_NAME : BuiltInParameter.VIEWPORT_SHEET_NAME);

        /// <summary>
        /// The sheet's number and name ("A101 - Plans"); empty when the view is on no sheet.
        /// </summary>
        public static string SheetNumberName(this Element e) => e.SheetNumber().IsEmpty() ? string.Empty : e.SheetNumber().ConcatWith(" - ", e.SheetName());

        public static string GetCategoryName(this Element e) => e.Category?.Name ?? string.Empty;

        /// <summary>
        /// What the user knows the element by: a room's or space's number and name, a type's family and name, else its name.
        /// </summary>
        public static string GetElementDescription(this Element e) => e is Room r ? r.GetRoomDescription() : e is Space s ? s.GetSpaceDescription()
            : e is ElementType t && t.FamilyName.IsNotEmpty() ? t.FamilyName.ConcatWith(": ", t.Name) : e.Name;

        /// <summary>
        /// The elements the schedule lists.
        /// </summary>
        public static List<Element> GetScheduleContents(this ViewSchedule schedule) => new FilteredElementCollector(schedule.Document, schedule.Id).ToList();

        public static bool IsKeySchedule(this ViewSchedule schedule) => schedule.Definition.IsKeySchedule;

        public static List<GeometryObject> GetObjects(this GeometryElement geometry) => geometry.ToList();

        /// <summary>
        /// The point's projection on the plane through origin with that normal.
        /// </summary>
        public static XYZ ClosestPointOnPlane(this XYZ point, XYZ normal, XYZ origin)
        {
            var n = normal.Normalize();
            var d = (point - origin).DotProduct(n);
            return point - n * d;
        }

        /// <summary>
        /// Where the view comes in a list of views: by its kind, in the project browser's order; with
        /// templatesLast, the templates after all views.
        /// </summary>
        public static int ViewSortingIndex(this View view, bool templatesLast) => (int)view.ViewType + (templatesLast && view.IsTemplate ? 100 : 0);

        public static void RefreshViews(this UIApplication uiapp) => Views.RefreshViews(uiapp);

        public static UIView GetActiveUiView(this UIDocument uidoc) => uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == uidoc.Document.ActiveView.Id);

        // Selection

        public static void SelectionSetAdd(this UIDocument uidoc, Element e) => uidoc.Selection.Add(e);

        public static void SelectionSetClear(this UIDocument uidoc) => uidoc.Selection.ClearSelection();

        public static void ClearSelection(this Selection selection) => selection.SetElementIds(new List<ElementId>());

        public static int GetCount(this Selection selection) => selection.GetElementIds().Count;

        public static void Add(this Selection selection, Element e) => selection.SetElementIds(selection.GetElementIds().Union(new[] { e.Id }).ToList());

        public static void Add(this Selection selection, List<Element> elements) => selection.SetElementIds(selection.GetElementIds().Union(elements.Select(e => e.Id)).ToList());

        public static void Add(this Selection selection, List<ElementId> ids, Document doc) => selection.SetElementIds(selection.GetElementIds().Union(ids.Where(i => doc.GetElement(i) != null)).ToList());

        /// <summary>
        /// The selected elements of the category or, when none is selected, all of them in the active view.
        /// </summary>
        public static List<Element> GetElementsOrAll(this Selection selection, Document doc, BuiltInCategory bic)
        {
            var selected = selection.GetElements(doc).Where(e => e.Category?.Id.IntegerValue == (int)bic).ToList();
            return selected.Count > 0 ? selected : Library.Selection.GetFromActiveView(doc, bic);
        }

        // Materials

        public static FillPatternElement GetCutPattern(this Material material) => material.Document.GetElement(material.CutPatternId) as FillPatternElement;

        public static FillPatternElement GetSurfacePattern(this Material material) => material.Document.GetElement(material.SurfacePatternId) as FillPatternElement;

        static XYZ BasePointPosition(Document doc, bool shared)
        {
            var bp = new FilteredElementCollector(doc).OfClass(typeof(BasePoint)).Cast<BasePoint>().FirstOrDefault(b => b.IsShared == shared);
            return bp?.Position ?? XYZ.Zero;
        }
    }
}
