// Stand-in for the Revit API (Autodesk.Revit.DB): FilteredElementCollector and element filters over the in-memory model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        internal readonly Func<Element, bool> Test;
        internal ElementFilter(Func<Element, bool> test) { Test = test; }
    }
    public class ElementCategoryFilter : ElementFilter
    {
        public ElementCategoryFilter(BuiltInCategory c) : this(new ElementId(c)) { }
        public ElementCategoryFilter(ElementId c) : base(e => e.Category?.Id == c) { }
    }
    public class ElementClassFilter : ElementFilter
    {
        public ElementClassFilter(Type t) : base(t.IsInstanceOfType) { }
        public ElementClassFilter(Type t, bool inverted) : base(e => t.IsInstanceOfType(e) != inverted) { }
    }
    public class LogicalAndFilter : ElementFilter
    {
        public LogicalAndFilter(ElementFilter a, ElementFilter b) : base(e => a.Test(e) && b.Test(e)) { }
    }
    public class LogicalOrFilter : ElementFilter
    {
        public LogicalOrFilter(IList<ElementFilter> f) : base(e => f.Any(x => x.Test(e))) { }
    }
    public class ElementWorksetFilter : ElementFilter
    {
        public ElementWorksetFilter(WorksetId id) : base(e => e.LookupParameter("Workset")?.AsInteger() == id.IntegerValue) { }
    }
    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        public BoundingBoxIntersectsFilter(Outline o) : base(e => e.Box != null
            && e.Box.Min.X <= o.MaximumPoint.X && e.Box.Max.X >= o.MinimumPoint.X && e.Box.Min.Y <= o.MaximumPoint.Y
            && e.Box.Max.Y >= o.MinimumPoint.Y && e.Box.Min.Z <= o.MaximumPoint.Z && e.Box.Max.Z >= o.MinimumPoint.Z) { }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        IEnumerable<Element> _items;
        public FilteredElementCollector(Document doc) { _items = doc.Elements.ToList(); }
        /// <summary>Elements visible in the view: not element types, views or families, not hidden there (alone or by category), owned by that view or by none
        /// (a legend shows only its own); levels only in elevations and sections.</summary>
        public FilteredElementCollector(Document doc, ElementId viewId)
        {
            var view = doc.GetElement(viewId) as View;
            if (view == null) throw new ArgumentException("viewId is not a view.");
            if (view is ViewSchedule schedule) { _items = schedule.Contents(); return; }
            _items = doc.Elements.Where(e => !(e is ElementType) && !(e is View) && !(e is Family)
                && (!(e is Level) || view.ViewType == ViewType.Elevation || view.ViewType == ViewType.Section) && (e.OwnerViewId == ElementId.InvalidElementId && view.ViewType != ViewType.Legend || e.OwnerViewId == viewId) && !view.IsElementHidden(e)).ToList();
        }

        FilteredElementCollector Where(Func<Element, bool> f) { _items = _items.Where(f).ToList(); return this; }
        public FilteredElementCollector OfClass(Type t) => Where(t.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory c) => WherePasses(new ElementCategoryFilter(c));
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        public FilteredElementCollector WherePasses(ElementFilter f) => Where(f.Test);
        public FilteredElementCollector UnionWith(FilteredElementCollector other) { _items = _items.Union(other._items).ToList(); return this; }
        public FilteredElementCollector Excluding(ICollection<ElementId> ids) => Where(e => !ids.Contains(e.Id));
        public IList<Element> ToElements() => _items.ToList();
        public ICollection<ElementId> ToElementIds() => _items.Select(e => e.Id).ToList();
        public int GetElementCount() => _items.Count();
        public Element FirstElement() => _items.FirstOrDefault();
        public ElementId FirstElementId() => _items.FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public IEnumerator<Element> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(_items.GetEnumerator());
    }
    public class FilteredElementIterator : IDisposable
    {
        readonly IEnumerator<Element> _e;
        internal FilteredElementIterator(IEnumerator<Element> e) { _e = e; }
        public Element Current => _e.Current;
        public bool MoveNext() => _e.MoveNext();
        public void Dispose() { }
    }
}
