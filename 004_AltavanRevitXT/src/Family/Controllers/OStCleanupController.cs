/*
 * Builds a name-sorted list of the document's categories, each labelled with a discipline group
 * and a sorting index, and lets a caller narrow that list by a name substring. It also collects
 * the editable subcategories of a chosen entry and deletes subcategories one at a time. The
 * constructor runs ReadData, so ModelElements and FilteredElements are filled as soon as the
 * object exists. Subcategories is shared state: AddSubcategories appends to it, ClearSubcategories
 * empties it and SortSubcategories reorders it. A caller that wants only one entry's subcategories
 * must clear the list before adding.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Family.Models;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Controllers;
using Altavan.Library;

namespace Altavan.RevitXT.Family.Controllers 
{
    class OStCleanupController : RvtController
    {
        /// <summary>
        /// The full category list built by ReadData; FilterData reads it but never changes it.
        /// </summary>
        public List<CategoryData2> ModelElements { get; set; }
        /// <summary>
        /// After ReadData this refers to the same list instance as ModelElements, until FilterData
        /// assigns a new list.
        /// </summary>
        public List<CategoryData2> FilteredElements { get; set; }
        /// <summary>
        /// Subcategory rows that accumulate across AddSubcategories calls; nothing here clears them
        /// except ClearSubcategories.
        /// </summary>
        public List<OStCleanupModel> Subcategories { get; set; }
        public OStCleanupController(UIApplication uiapp)
            : base(uiapp)
        {
            this.ModelElements = new List<CategoryData2>();
            this.FilteredElements = new List<CategoryData2>();
            this.Subcategories = new List<OStCleanupModel>();
            // Runs after the three lists are created, because ReadData adds to ModelElements.
            this.ReadData();
        }

        public override void LoadSettings() 
        {
        }

        public override void SaveSettings() 
        {
        }

        public override void Execute() 
        {
        }

        public override void ReadData() 
        {
            // Each lookup gives a collection that the loop below tests with Contains against the
            // hash code of a category's id.
            var ArchitectureModelCategories = CategoryModel.GetModelCategoriesArchitecture();
            var ArchitectureAnnotationCategories = CategoryModel.GetAnnotationCategoriesArchitecture();
            var StructureModelCategories = CategoryModel.GetModelCategoriesStructure();
            var StructureAnnotationCategories = CategoryModel.GetAnnotationCategoriesStructure();
            var StructureAnalyticalModelCategories = CategoryModel.GetAnalyticalModelCategoriesStructure();
            var MechanicalModelCategories = CategoryModel.GetModelCategoriesMechanical();
            var MechanicalAnnotationCategories = CategoryModel.GetAnnotationCategoriesMechanical();
            var PipingModelCategories = CategoryModel.GetModelCategoriesPiping();
            var PipingAnnotationCategories = CategoryModel.GetAnnotationCategoriesPiping();
            var ElectricalModelCategories = CategoryModel.GetModelCategoriesElectrical();
            var ElectricalAnnotationCategories = CategoryModel.GetAnnotationCategoriesElectrical();

            // The else-if chain places each category in at most one group, and the first set that
            // contains it wins. Model groups get indexes 1 to 5, annotation groups 6 to 10, and
            // the structural analytical group 11. Categories found in none of the sets are left
            // out.
            foreach (Category cat in this.UiDoc.Document.Settings.Categories)
            {
                if (ArchitectureModelCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Architecture Model Categories"), CategorySortingIndexProperty = 1 });
                }
                else if (ArchitectureAnnotationCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Architecture Annotation Categories"), CategorySortingIndexProperty = 6 });
                }
                else if (StructureModelCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Structure Model Categories"), CategorySortingIndexProperty = 2 });
                }
                else if (StructureAnnotationCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Structure Annotation Categories"), CategorySortingIndexProperty = 7 });
                }
                else if (StructureAnalyticalModelCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Structure Analytical Model Categories"), CategorySortingIndexProperty = 11 });
                }
                else if (MechanicalModelCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Mechanical Model Categories"), CategorySortingIndexProperty = 3 });
                }
                else if (MechanicalAnnotationCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Mechanical Annotation Categories"), CategorySortingIndexProperty = 8 });
                }
                else if (PipingModelCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Piping Model Categories"), CategorySortingIndexProperty = 4 });
                }
                else if (PipingAnnotationCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Piping Annotation Categories"), CategorySortingIndexProperty = 9 });
                }
                else if (ElectricalModelCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Electrical Model Categories"), CategorySortingIndexProperty = 5 });
                }
                else if (ElectricalAnnotationCategories.Contains(cat.Id.GetHashCode()))
                {
                    this.ModelElements.Add(new CategoryData2(cat) { CategoryTypeProperty = Locale._T("Electrical Annotation Categories"), CategorySortingIndexProperty = 10 });
                }
            }

            //Checking for additional categories
            Category addCat = ((BuiltInCategory)(-2000181)).ToCategory(this.UiDoc);
            // Each extra built-in category is added only when ToCategory returns a category for
            // this document. These are appended without consulting the discipline sets and get a
            // fixed group label.
            if (addCat != null)
                this.ModelElements.Add(new CategoryData2(addCat) { CategoryTypeProperty = Locale._T("Architecture Model Categories"), CategorySortingIndexProperty = 1 });

            addCat = ((BuiltInCategory)(-2001390)).ToCategory(this.UiDoc);
            if (addCat != null)
                this.ModelElements.Add(new CategoryData2(addCat) { CategoryTypeProperty = Locale._T("Architecture Model Categories"), CategorySortingIndexProperty = 1 });

            addCat = ((BuiltInCategory)(-2001393)).ToCategory(this.UiDoc);
            if (addCat != null)
                this.ModelElements.Add(new CategoryData2(addCat) { CategoryTypeProperty = Locale._T("Architecture Model Categories"), CategorySortingIndexProperty = 1 });

            addCat = ((BuiltInCategory)(-2001391)).ToCategory(this.UiDoc);
            if (addCat != null)
                this.ModelElements.Add(new CategoryData2(addCat) { CategoryTypeProperty = Locale._T("Architecture Model Categories"), CategorySortingIndexProperty = 1 });

            addCat = ((BuiltInCategory)(-2001392)).ToCategory(this.UiDoc);
            // Unlike the three before it, this category goes to Structure Model Categories with
            // index 2.
            if (addCat != null)
                this.ModelElements.Add(new CategoryData2(addCat) { CategoryTypeProperty = Locale._T("Structure Model Categories"), CategorySortingIndexProperty = 2 });

            // This entry has no Category of its own; it is built from a file extension and a
            // display name. AddSubcategories recognises such an entry by its null CategoryObj and
            // matches import categories by that extension.
            this.ModelElements.Add(new CategoryData2(".dwg", Locale._T("DWG files")) { CategoryTypeProperty = Locale._T("Imported Categories"), CategorySortingIndexProperty = 12 });
            // The list is sorted by display name only after every entry is added, so
            // CategorySortingIndexProperty does not decide the order here.
            this.ModelElements = ModelElements.OrderBy(c => c.CategoryNameProperty).ToList<CategoryData2>();
            // Shares the reference, so the unfiltered list is what is shown until FilterData runs.
            this.FilteredElements = ModelElements;
        }

        public void FilterData(string filter)
        {
            // Case-insensitive substring match; for example, the filter "wall" keeps "Walls" and
            // "Curtain Wall Mullions". An empty filter matches at index 0, so it keeps every
            // entry.
            this.FilteredElements = ModelElements.Where(c => c.CategoryNameProperty.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) != -1).ToList();
        }

        internal void AddSubcategories(CategoryData2 cd)
        {
            // An entry backed by a Category contributes that category's subcategories. The
            // file-type entry instead scans every category in the document.
            if (cd.CategoryObj != null)
            {
                foreach (Category c in cd.CategoryObj.SubCategories)
                {
                    // Read-only subcategories are never added.
                    if (!c.IsReadOnly)
                        this.Subcategories.Add(new OStCleanupModel(cd.CategoryObj, c));
                }
            }
            else
            {
                foreach (Category cat in this.UiDoc.Document.Settings.Categories)
                {
                    // Matches a category whose lower-cased name ends with the file type, for
                    // example a name ending in ".dwg". The import object styles category always
                    // matches. Since only the name is lower-cased, FileType must already be lower
                    // case to match.
                    if (cat.Name.ToLower().EndsWith(cd.FileType) || cat.Id.IntegerValue == (int)BuiltInCategory.OST_ImportObjectStyles)
                    {
                        foreach (Category c in cat.SubCategories)
                        {
                            if(!c.IsReadOnly)
                                this.Subcategories.Add(new OStCleanupModel(cat, c));
                        }
                    }
                }
            }
        }

        internal void ClearSubcategories()
        {
            this.Subcategories.Clear();
        }

        internal void SortSubcategories()
        {
            // Replaces the list with a new sorted list, so a reference held to the old list keeps
            // the old order.
            this.Subcategories = this.Subcategories.OrderBy(s => s.SubCategoryName).ToList();
        }

        internal void DeleteSubcategory(OStCleanupModel m)
        {
            try
            {
                // Any exception from the delete is swallowed and the method returns silently. The
                // row stays in Subcategories either way.
                this.Doc.Delete(m.SubCategoryObj.Id);
            }
            catch
            {
                return;
            }
        }
    }
}
