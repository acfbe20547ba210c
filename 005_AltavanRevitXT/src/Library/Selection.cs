/*
 * Static query helpers that pull elements out of a Revit Document through
 * FilteredElementCollector: by class, category, view, workset, link, bounding-box overlap, host
 * and family. The category-based queries build one ElementCategoryFilter per BuiltInCategory and
 * join them in a LogicalOrFilter, so an element passes if it matches any listed category, and most
 * of them drop element types. GetFromBoundingBox computes a combined extent with GetBoundingBox,
 * and GetHosted then searches inside that extent. The class holds no fields, so calls share no
 * state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Library
{
    using Family = Autodesk.Revit.DB.Family; // the namespace Altavan.RevitXT.Family would be found first
    using View = Autodesk.Revit.DB.View; // and Altavan.RevitXT.View
    /// <summary>
    /// Methods to narrow down elements
    /// </summary>
    public static class Selection
    {
        #region to GetElements
        /* –– To get a specific Type of something –– */

        public static List<T> GetByClass<T>(Document doc)
        {
            List<T> list = new List<T>();        

            // OfClass narrows the collector to elements of class T; T has no constraint, so the
            // cast below goes through object.
            var collector = new FilteredElementCollector(doc).OfClass(typeof(T));

            // The using block disposes the iterator once enumeration ends, even if a cast throws.
            using (var fec = collector.GetElementIterator())
            {
                while (fec.MoveNext())
                {
                    // The element is cast to T, which also accepts subclasses of T; a null result
                    // is skipped.
                    T elem = (T)(object)fec.Current;

                    if (elem != null)
                    {
                        list.Add(elem);
                    }
                }
            }

            return list;
        }
        #endregion

        #region to filter Selection
        /// <summary>
        /// This will filter the selected elements by the integer value of their category id
        /// </summary>
        public static List<Element> FilterSelectionSet(this Autodesk.Revit.UI.Selection.Selection selection, Func<int, bool> filter, Document doc)
        {
            List<Element> list = new List<Element>();
            // The ids are copied into a list first, and the loop then walks that copy.
            List<ElementId> ids = selection.GetElementIds().ToList();          

            foreach (var elemId in ids)
            {
                var element = doc.GetElementFromDocument(elemId);

                // An element is skipped when it is null or has no category, so the filter only
                // ever receives a category id's integer value; a predicate that returns true for
                // one category id keeps only elements of that category.
                if (element != null &&
                    element.Category != null &&
                    filter(element.Category.Id.IntegerValue))
                {
                    list.Add(element);
                }
            }

            return list;
        }

        /// <summary>
        /// This will keep only the elements whose type does not pass the filter
        /// </summary>
        public static List<Element> RemoveFromList(List<Element> elements, Func<int, bool> filter)
        {
            List<Element> list = new List<Element>();

            // loop through the elements.
            foreach (var element in elements)
            {
                // The filter receives the hash code of the element's runtime Type rather than a
                // category id, so callers compare against values such as
                // typeof(Wall).GetHashCode(); elements for which the filter returns true are left
                // out of the result.
                if ((element.GetType() != null) && !filter(element.GetType().GetHashCode()))
                {
                    list.Add(element);
                }
            }
            return list;
        }
        #endregion

        #region to get by View
        /// <summary>
        /// This will get all elements of a type that are in a view
        /// </summary>
        public static List<Element> GetFromView(Document doc, Type t, View v)
        {
            List<Element> list = new List<Element>();

            // The view id limits the collector to elements in view v, OfClass narrows it to class
            // t, and element types are dropped.
            using (var fec = new FilteredElementCollector(doc, v.Id).OfClass(t).WhereElementIsNotElementType().GetElementIterator())
            {
                while (fec.MoveNext())
                {
                    Element element = fec.Current;

                    // The exact-type check keeps only objects whose runtime type is t itself, so
                    // subclasses that OfClass lets through are left out.
                    if ((element.GetType() == t))
                    {
                        list.Add(element);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// This will get elements of a category from the active view
        /// </summary>
        public static List<Element> GetFromActiveView(Document doc, BuiltInCategory bic)
        {
            return GetFromActiveView(doc, new BuiltInCategory[] { bic });
        }

        /// <summary>
        /// This will get elements of specific categories from the active view
        /// </summary>
        public static List<Element> GetFromActiveView(Document doc, BuiltInCategory[] bics)
        {
            // The result depends on whichever view is active when this is called.
            return GetFromView(doc, doc.ActiveView, bics);
        }

        /// <summary>
        /// Use this method to get elements of a specific category from a view
        /// </summary>
        public static List<Element> GetFromView(Document doc, View v, BuiltInCategory bic)
        {
            return GetFromView(doc, v, new BuiltInCategory[] { bic });
        }

        /// <summary>
        /// Use this method to get elements of specific categories from a view
        /// </summary>
        public static List<Element> GetFromView(Document doc, View v, BuiltInCategory[] bics)
        {
            // The filter list gets one ElementCategoryFilter per array entry and is pre-sized to
            // the array length.
            IList<ElementFilter> instances = new List<ElementFilter>(bics.Count());

            foreach (var bic in bics)
            {
                instances.Add(new ElementCategoryFilter(bic));
            }

            // The OR filter passes an element that matches any one category, so passing walls and
            // doors returns both kinds in one list.
            var lof = new LogicalOrFilter(instances);

            return new FilteredElementCollector(doc, v.Id)
                .WherePasses(lof)
                .WhereElementIsNotElementType()
                .ToList<Element>();
        }
        #endregion
        #region to GetFromModel
        /// <summary>
        /// This will get an element from a category from the entire model
        /// </summary>
        public static List<Element> GetFromModel(Document doc, BuiltInCategory bic)
        {
            return GetFromModel(doc, new BuiltInCategory[] { bic });
        }
        #endregion

        #region to GetFromModel
        /// <summary>
        /// This will get elements of specific Categories from the entire model
        /// </summary>
        public static List<Element> GetFromModel(Document doc, BuiltInCategory[] bics)
        {
            IList<ElementFilter> instances = new List<ElementFilter>(bics.Count());

            foreach (var bic in bics)
            {
                instances.Add(new ElementCategoryFilter(bic));
            }

            var lof = new LogicalOrFilter(instances);

            // This is the same filter chain as the view version, but with no view id, so the
            // collector spans the whole document.
            return new FilteredElementCollector(doc)
                .WherePasses(lof)
                .WhereElementIsNotElementType()
                .ToList<Element>();
        }

        public static List<Element> GetFromModel(Document doc, ElementId categoryId)
        {
            var instances = new List<ElementFilter>();

            instances.Add(new ElementCategoryFilter(categoryId));

            // The OR filter has a single entry, so it passes the same elements as the category
            // filter alone.
            var lof = new LogicalOrFilter(instances);

            return new FilteredElementCollector(doc)
                .WherePasses(lof)
                .WhereElementIsNotElementType()
                .ToList<Element>();
        }

        /// <summary>
        /// This will get the elements in all Linked Revit Models
        /// </summary>
        internal static IList<Element> GetFromLinks(Document doc, BuiltInCategory builtInCategory)
        {
            // Only RevitLinkType elements in the links category are gathered; these are the link
            // types, not their placed instances.
            IList<Element> revitLinkTypes = new FilteredElementCollector(doc)
          .OfCategory(BuiltInCategory.OST_RvtLinks)
          .OfClass(typeof(RevitLinkType))
          .ToElements();

            List<Element> roomsEtc = new List<Element>();

            foreach (Element type in revitLinkTypes)
            {
                RevitLinkType rlt = type as RevitLinkType;

                // Every document open in the application is checked against each link type, so
                // several open documents with the same title would each add their elements.
                foreach (Document doc2 in doc.Application.Documents)
                {
                    // Title and link type name must match exactly, since string.Equals here is
                    // case-sensitive.
                    if (doc2.Title.Equals(rlt.Name))
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(doc2);

                        // Unlike the other category queries, this collector does not exclude
                        // element types, so types of the category in the linked document are
                        // returned as well.
                        ElementCategoryFilter elementCategoryFilter = new ElementCategoryFilter(builtInCategory);
                        roomsEtc.AddRange(collector.WherePasses(elementCategoryFilter).ToElements());
                    }
                }
            }

            return roomsEtc;
        }

        public static List<Element> GetByWorkset(Document doc, Workset workset)
        {
            WorksetId wsId = workset.Id;

            // The workset filter passes elements whose workset id equals this workset's id, and
            // element types are excluded after it.
            ElementFilter filter = new ElementWorksetFilter(wsId);

            FilteredElementCollector collector = new FilteredElementCollector(doc)
                .WherePasses(filter).WhereElementIsNotElementType();

            return collector.ToList<Element>();
        }


        #endregion

        #region to GetIntersected

        /// <summary>
        /// This will get elements in the model that intersect inside the bounding box of a selected group
        /// </summary>
        public static List<Element> GetFromBoundingBox(Document doc, List<Element> elems)
        {
            // Passing a null view makes each element report its model-space box, so the extent
            // does not depend on any view's crop or visibility.
            BoundingBoxXYZ bb = GetBoundingBox(elems, null);
            Outline outline = new Outline(bb.Min, bb.Max);
            // The filter passes elements whose box overlaps or lies inside the outline, so
            // elements of elems that have a box are themselves among the results.
            BoundingBoxIntersectsFilter boundingBoxIntersectsFilter = new BoundingBoxIntersectsFilter(outline);

            FilteredElementCollector collector = new FilteredElementCollector(doc);

            collector.WherePasses(boundingBoxIntersectsFilter);

            return collector.ToList<Element>();
        }

        /// <summary>
        /// This will get elements hosted on a group of elements
        /// </summary>
        public static List<Element> GetHosted(UIApplication uiapp, List<Element> elems)
        {
            Document doc = uiapp.ActiveUIDocument.Document;
            // Hosts are matched against the ids currently selected in the UI, not against elems;
            // elems only sets the search extent, so a candidate counts only if its host is
            // selected.
            ICollection<ElementId> ids = uiapp.ActiveUIDocument.Selection.GetElementIds();

            List<Element> els = GetFromBoundingBox(doc, elems);

            List<Element> hostedElements = new List<Element>();

            foreach (Element el in els)
            {
                FamilyInstance fi = el as FamilyInstance;

                if (fi != null)
                {
                    // A door or window whose host wall is selected passes here; an instance with
                    // no host is ignored.
                    if (fi.Host != null && ids.Contains(fi.Host.Id))
                    {
                        hostedElements.Add(el);
                    }
                }

                //if the Hosted element is a Rebar = Structural Element
                Rebar structuralEl = el as Rebar;
                // Rebar reports its host through GetHostId rather than Host, so it needs this
                // separate check.
                if (structuralEl != null)
                {
                    if (structuralEl.GetHostId() != null && ids.Contains(structuralEl.GetHostId()))
                    {
                        hostedElements.Add(el);
                    }

                }
            }

            return hostedElements;
        }
        #endregion

        #region by Document type
        /// <summary>
        /// This will get families
        /// </summary>
        public static List<Family> GetFamilies(Document doc)
        {
            List<Family> list = new List<Family>();

            // Every Family in the document is collected, whatever its category.
            using (var fec = new FilteredElementCollector(doc).OfClass(typeof(Family)).GetElementIterator())
            {
                while (fec.MoveNext())
                {
                    Family fam = fec.Current as Family;
                    list.Add(fam);
                }
            }

            return list;
        }

        /// <summary>
        /// This will get families symbols for given a category collection
        /// </summary>
        public static List<FamilySymbol> GetSymbols(Document doc, BuiltInCategory[] bics)
        {
            IList<ElementFilter> instances = new List<ElementFilter>(bics.Count());

            foreach (var bic in bics)
            {
                instances.Add(new ElementCategoryFilter(bic));
            }

            var lof = new LogicalOrFilter(instances);


            // The two WherePasses calls combine as AND, so a result must be a FamilySymbol and
            // also belong to one of the listed categories.
            var ss = new FilteredElementCollector(doc)
                .WherePasses(new ElementClassFilter(typeof(FamilySymbol))).WherePasses(lof);

            return ss.Cast<FamilySymbol>().ToList<FamilySymbol>();
        }

        /// <summary>
        /// This will get families symbols
        /// </summary>
        public static List<FamilySymbol> GetSymbols(Document doc)
        {
            FilteredElementCollector col = new FilteredElementCollector(doc)
                .WherePasses(new ElementClassFilter(typeof(FamilySymbol)));

            return col.Cast<FamilySymbol>().ToList<FamilySymbol>();
        }

        /// <summary>
        /// This will get all Element Types of a specific Class
        /// Example:
        ///var tags = Selection.GetTypes(this._doc, typeof(Autodesk.Revit.DB.Structure.RebarHookType));
        ///  var tagList = tags.Cast<Autodesk.Revit.DB.Structure.RebarHookType>().ToList();
        /// </summary>
        public static List<Element> GetTypes(Document doc, Type bic)
        {
            List<Element> list = new List<Element>();


            // Despite its name, bic is a class Type given to OfClass, and no instance/type filter
            // follows, so the result holds whatever elements that class covers.
            using (var fec = new FilteredElementCollector(doc).
                OfClass(bic).
                GetElementIterator())
            {
                while (fec.MoveNext())
                {
                    Element el = fec.Current;

                    list.Add(el);
                }
            }

            return list;
        }

        /// <summary>
        /// This will get Families or Symbols by BuiltInCategory
        /// </summary>
        public static List<Element> GetFamilies(Document doc, BuiltInCategory[] bics)
        {
            List<Element> elements = new List<Element>();

            IList<ElementFilter> instances = new List<ElementFilter>(bics.Count());

            foreach (var bic in bics)
            {
                instances.Add(new ElementCategoryFilter(bic));
            }

            var lof = new LogicalOrFilter(instances);

            // In the first pass, each Family is tested against the listed categories using its
            // FamilyCategory.
            using (var fec = new FilteredElementCollector(doc).
                OfClass(typeof(Family)).
                GetElementIterator())
            {
                while (fec.MoveNext())
                {
                    Family fam = fec.Current as Family;

                    foreach (BuiltInCategory bic in bics)
                    {
                        // A family is added once, on the first listed category whose hash code
                        // equals that of its FamilyCategory, and then the inner loop stops.
                        if (bic.GetHashCode() == fam.FamilyCategory.GetHashCode())
                        {
                            elements.Add(fam);
                            break;
                        }
                    }
                }
            }

            // In the second pass, element types in the listed categories are collected, such as
            // family symbols and system types.
            using (var fec = new FilteredElementCollector(doc).
                WherePasses(lof).
                WhereElementIsElementType().
                GetElementIterator())
            {
                while (fec.MoveNext())
                {
                    Element el = fec.Current;
                    foreach (BuiltInCategory bic in bics)
                    {
                        if (el.Category != null && bic.GetHashCode() == el.Category.GetHashCode())
                        {
                            // A type is added only if no collected element has an Id with the same
                            // hash code, which stops duplicates; each candidate rescans the whole
                            // list.
                            if (elements.Where(e => e.Id.GetHashCode() == el.Id.GetHashCode()).Count() == 0)
                            {
                                elements.Add(el);
                                break;
                            }
                        }
                    }
                }
            }

            return elements;
        }

        /// <summary>
        /// The Families or Symbols of one BuiltInCategory
        /// </summary>
        public static List<Element> GetFamilies(Document doc, BuiltInCategory bic)
        {
            return GetFamilies(doc, new[] { bic });
        }
        #endregion

        #region Bounding boxes

        /// <summary>
        /// This will find the cumulative boundingbox of a list of elements
        /// </summary>
        public static BoundingBoxXYZ GetBoundingBox(List<Element> selection, View view)
        {
            // Mins start at Double.MaxValue and maxes at Double.MinValue, so the first real box
            // replaces them; boxes (0,0,0)-(1,1,1) and (2,-1,0)-(3,2,1) give (0,-1,0)-(3,2,1).
            double minX = Double.MaxValue;
            double minY = Double.MaxValue;
            double minZ = Double.MaxValue;

            double maxX = Double.MinValue;
            double maxY = Double.MinValue;
            double maxZ = Double.MinValue;

            foreach (Element el in selection)
            {
                // With a view, get_BoundingBox returns the box as seen in that view; with null, it
                // returns the model box.
                BoundingBoxXYZ bb = el.get_BoundingBox(view);

                // Elements with no box are skipped; if none has one, or the list is empty, the
                // result keeps the start values, so Min is greater than Max.
                if (null != bb)
                {
                    if (bb.Min.X < minX) { minX = bb.Min.X; }
                    if (bb.Min.Y < minY) { minY = bb.Min.Y; }
                    if (bb.Min.Z < minZ) { minZ = bb.Min.Z; }

                    if (bb.Max.X > maxX) { maxX = bb.Max.X; }
                    if (bb.Max.Y > maxY) { maxY = bb.Max.Y; }
                    if (bb.Max.Z > maxZ) { maxZ = bb.Max.Z; }
                }
            }

            BoundingBoxXYZ boundingBox = new BoundingBoxXYZ
            {
                Min = new XYZ(minX, minY, minZ),
                Max = new XYZ(maxX, maxY, maxZ)
            };

            return boundingBox;
        }

        /// <summary>
        /// This will find the cumulative boundingbox of a list of elements
        /// </summary>
        public static BoundingBoxXYZ GetBoundingBox(this Autodesk.Revit.UI.Selection.Selection selection, View view, Document doc)
        {
            var elements = new List<Element>();

            // The elements from GetElements are copied into a List so that the list overload does
            // the actual computation.
            foreach (Element e in selection.GetElements(doc))
            {
                elements.Add(e);
            }

            return GetBoundingBox(elements, view);
        }
        #endregion


        #region to SelectEntity

        /// <summary>
        /// This will get an element by its ElementId
        /// </summary>
        internal static Element GetById(Document doc, ElementId elementId)
        {
            return doc.GetById(elementId);
        }

        /// <summary>
        /// This will get a list of elements from a list of ElementIds
        /// </summary>
        internal static List<Element> GetById(Document doc, ElementId[] elementIds)
        {
            return doc.GetById(elementIds);
        }

        /// <summary>
        /// This will pick an object from the screen
        /// </summary>
        internal static Element SelectEntity(UIApplication uiapp, string msg)
        {
            // PickObject shows msg and waits for one element; if the user cancels, Revit throws
            // OperationCanceledException, which reaches the caller instead of the null branch.
            Reference ent = uiapp.ActiveUIDocument.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, msg);

            if (null != ent)
            {
                return uiapp.ActiveUIDocument.Document.GetById(ent.ElementId);
            }

            return null;
        }
        #endregion

        #region FilterModelElements
        /// <summary>
        /// This will filter elements that have a .Category property
        /// </summary>
        internal static List<Element> FilterModelElements(Document _doc, bool fromModel, bool annotationCategories)
        {
            List<Element> elements = new List<Element>();
            FilteredElementCollector col = new FilteredElementCollector(_doc);

            // The three category lists hold integer category ids from CategoryModel, while
            // specialTypes holds hash codes of three runtime Types, matched against
            // element.GetType().GetHashCode().
            List<int> annoCats = CategoryModel.GetAnnotationCategories();
            List<int> modelCats = CategoryModel.GetModelCategories();
            List<int> specialCats = CategoryModel.GetSpecialCategories();
            List<int> specialTypes = new List<int>()
                {
                    typeof(Autodesk.Revit.DB.ImportInstance).GetHashCode(),
                    typeof(Autodesk.Revit.DB.Viewport).GetHashCode(),
                    typeof(Autodesk.Revit.DB.ScheduleSheetInstance).GetHashCode()
                };

            // Only instances are scanned, and no other filter is applied, so every non-type
            // element in the document is tested in the loop.
            col.WhereElementIsNotElementType();

            foreach (Element element in col)
            {
                var genericForm = element as GenericForm;

                var cElem = element as CombinableElement;

                // The outer check admits only elements that have a category or are a GenericForm
                // or CombinableElement, so a special-type element with no category is still
                // dropped.
                if ((element.Category != null || genericForm != null || cElem != null))
                {
                    // An element is kept if any of these holds: its category is a model category;
                    // both fromModel and annotationCategories are true and its category is an
                    // annotation category; its runtime type is one of the special types; its
                    // category id hash code is in specialCats; or it is a GenericForm or
                    // CombinableElement. If either flag is false, annotations are left out.
                    if ((element.Category != null) && (modelCats.Contains(element.Category.Id.IntegerValue)) ||
                        ((element.Category != null) && (fromModel) && (annotationCategories) && (annoCats.Contains(element.Category.Id.IntegerValue))) ||
                        (specialTypes.Contains(element.GetType().GetHashCode()) ||
                        (element.Category != null) && specialCats.Contains(element.Category.Id.GetHashCode())) ||
                        genericForm != null ||
                        cElem != null)
                    {
                        elements.Add(element);
                    }
                }
            }

            return elements;
        }
        #endregion
    }
}
