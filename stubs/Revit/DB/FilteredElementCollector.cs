// Stand-in for the Revit API (Autodesk.Revit.DB): FilteredElementCollector and element filters over the in-memory model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        public bool Inverted { get; protected set; }
        internal abstract bool Test(Element e);
        public bool PassesFilter(Element e) => Test(e) != Inverted;
    }
    public class ElementCategoryFilter : ElementFilter
    {
        readonly int _cat;
        public ElementCategoryFilter(BuiltInCategory c) : this(c, false) { }
        public ElementCategoryFilter(BuiltInCategory c, bool inverted) { _cat = (int)c; Inverted = inverted; }
        public ElementCategoryFilter(ElementId c) : this(c, false) { }
        public ElementCategoryFilter(ElementId c, bool inverted) { _cat = c.IntegerValue; Inverted = inverted; }
        internal override bool Test(Element e) => e.Category != null && e.Category.Id.IntegerValue == _cat;
    }
    public class ElementClassFilter : ElementFilter
    {
        readonly Type _t;
        public ElementClassFilter(Type t) : this(t, false) { }
        public ElementClassFilter(Type t, bool inverted) { _t = t; Inverted = inverted; }
        internal override bool Test(Element e) => _t.IsInstanceOfType(e);
    }
    public class LogicalOrFilter : ElementFilter
    {
        readonly IList<ElementFilter> _f;
        public LogicalOrFilter(ElementFilter a, ElementFilter b) { _f = new[] { a, b }; }
        public LogicalOrFilter(IList<ElementFilter> f) { _f = f; }
        internal override bool Test(Element e) => _f.Any(f => f.PassesFilter(e));
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        IEnumerable<Element> _items;
        public FilteredElementCollector(Document doc) { _items = doc.Elements.ToList(); }
        /// <summary>Elements visible in the view: not element types, not hidden there, owned by that view or by none;
        /// levels only in elevations and sections.</summary>
        public FilteredElementCollector(Document doc, ElementId viewId)
        {
            var view = doc.GetElement(viewId) as View;
            if (view == null) throw new Exceptions.ArgumentException("viewId is not a view.");
            _items = doc.Elements.Where(e => !(e is ElementType) && !(e is View) && !(e is Family) && !(e is Material) && !(e is ProjectInfo)
                && (!(e is Level) || view.ViewType == ViewType.Elevation || view.ViewType == ViewType.Section) && (e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == viewId) && !view.IsElementHidden(e.Id)).ToList();
        }
        public FilteredElementCollector(Document doc, ICollection<ElementId> ids) { _items = ids.Select(doc.GetElement).Where(e => e != null).ToList(); }

        FilteredElementCollector Where(Func<Element, bool> f) { _items = _items.Where(f).ToList(); return this; }
        public FilteredElementCollector OfClass(Type t) => Where(e => t.IsInstanceOfType(e));
        public FilteredElementCollector OfCategory(BuiltInCategory c) => Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)c);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        public FilteredElementCollector WherePasses(ElementFilter f) => Where(f.PassesFilter);
        public FilteredElementCollector Excluding(ICollection<ElementId> ids) => Where(e => !ids.Contains(e.Id));
        public IList<Element> ToElements() => _items.ToList();
        public ICollection<ElementId> ToElementIds() => _items.Select(e => e.Id).ToList();
        public Element FirstElement() => _items.FirstOrDefault();
        public ElementId FirstElementId() => _items.FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => _items.Count();
        public IEnumerator<Element> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(_items.ToList());
    }
    public class FilteredElementIterator : IEnumerator<Element>
    {
        readonly IEnumerator<Element> _e;
        internal FilteredElementIterator(IEnumerable<Element> items) { _e = items.GetEnumerator(); }
        public Element Current => _e.Current;
        object IEnumerator.Current => _e.Current;
        public bool MoveNext() => _e.MoveNext();
        public void Reset() => _e.Reset();
        public void Dispose() { }
    }
    public class FilteredElementIdIterator : IEnumerator<ElementId>
    {
        readonly IEnumerator<ElementId> _e;
        internal FilteredElementIdIterator(IEnumerable<ElementId> ids) { _e = ids.GetEnumerator(); }
        public ElementId Current => _e.Current;
        object IEnumerator.Current => _e.Current;
        public bool MoveNext() => _e.MoveNext();
        public void Reset() => _e.Reset();
        public void Dispose() { }
    }
}
