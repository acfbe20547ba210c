/*
 * Gathers the document's categories and the shared parameter definitions into sorted lists. It
 * lets a UI filter both lists, record picks by index, and then create parameters on the chosen
 * categories. The constructor fills both lists and resets their filters, so the filtered lists
 * exist from the start. A UI narrows them with FilterCategories and FilterSharedParameters and
 * records picks with the Checked...ToSelected methods, whose indexes refer to the current filtered
 * list. It then sets ParametersGroup and IsInstanceParameter before calling Execute, which pairs
 * every selected category with every selected parameter.
 */
using System.Collections.Generic;
using NETLibrary = Altavan.Library;
using System.Linq;
using System.Windows;
using System;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Extensions;
using RVTLibrary = Altavan.RevitXT.Library;
using RVTLibraryControllers = Altavan.RevitXT.Library.Controllers;
using RVTLibraryWPF = Altavan.RevitXT.Library.WPF;
using RVTLibraryWPFDialogs = Altavan.RevitXT.Library.WPF.Dialogs;
using RVTLibraryWPFControllers = Altavan.RevitXT.Library.WPF.Controllers;
using RVTLibraryWPFData = Altavan.RevitXT.Library.WPF.Data;
using RVTProject = Altavan.RevitXT.Library.Project;
using RVTProjectDB = Altavan.RevitXT.Library.Project.Database;
using RVTProjectControllers = Altavan.RevitXT.Library.Project.Controllers;
using RVTProjectExtensions = Altavan.RevitXT.Library.Project.Extensions;
using RVTProjectWPF = Altavan.RevitXT.Library.Project.WPF;
using RVTProjectWPFDialogs = Altavan.RevitXT.Library.Project.WPF.Dialogs;
using RVTProjectWPFControllers = Altavan.RevitXT.Library.Project.WPF.Controllers;
using RVTProjectWPFData = Altavan.RevitXT.Library.Project.WPF.Data;


namespace Altavan.RevitXT.BELNETRO.Controllers
{
	/// <summary>
	/// Holds the category and parameter state between the constructor, the filter and pick
	/// handlers, and Execute.
	/// </summary>
	class DocumentParametersController : RVTLibraryControllers.RvtController
	{
		#region Properties

		/// <summary>
		/// Passed unchanged into every parameter built in Execute, so all created parameters share
		/// this one group.
		/// </summary>
		public Autodesk.Revit.DB.BuiltInParameterGroup ParametersGroup { get; set; }

		/// <summary>
		/// Chooses between CreateInstanceParameter and CreateTypeParameter for every pair in
		/// Execute.
		/// </summary>
		public bool IsInstanceParameter { get; set; }

		/// <summary>
		/// Filled by ReadCategories, which appends to this list rather than clearing it first.
		/// </summary>
		public List<RVTLibrary.Data.CategoryData2> ModelCategoryElements { get; set; }

		/// <summary>
		/// Either the same instance as ModelCategoryElements, when the filter is empty, or a new
		/// subset list. The index passed to CheckedCategoryToSelected refers to this list.
		/// </summary>
		public List<RVTLibrary.Data.CategoryData2> FilteredCategoryElements { get; set; }

		/// <summary>
		/// Grows only through CheckedCategoryToSelected, with no duplicate check.
		/// </summary>
		public List<RVTLibrary.Data.CategoryData2> SelectedCategoryElements { get; set; }

		/// <summary>
		/// Property name the category tree shows for each item; FilterCategories sets it.
		/// </summary>
		public string TreeViewCategoryDisplayMembers { get; set; }

		/// <summary>
		/// Property name the category tree groups by.
		/// </summary>
		public string TreeViewCategoryGroupingMembers { get; set; }

		/// <summary>
		/// Created in ReadParameters and reused by LoadFile; the constructor calls ReadParameters,
		/// so it is set once construction finishes.
		/// </summary>
		private RVTLibrary.SharedParameters _sharedParams;

		/// <summary>
		/// Starts as the application's current shared parameter path. LoadFile compares it with
		/// that path to decide whether to load.
		/// </summary>
		public string SharedParametersFile { get; set; }

		/// <summary>
		/// Rebuilt as a new list on each ReadParameters call.
		/// </summary>
		public List<RVTLibrary.Data.SharedParameterData> ModelParameterElements { get; set; }

		/// <summary>
		/// Same instance as ModelParameterElements when unfiltered; CheckedParameterToSelected
		/// indexes into it.
		/// </summary>
		public List<RVTLibrary.Data.SharedParameterData> FilteredParameterElements { get; set; }

		public List<RVTLibrary.Data.SharedParameterData> SelectedParameterElements { get; set; }


		public string TreeViewParameterDisplayMembers { get; set; }

		public string TreeViewParameterGroupingMembers { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// The lists must exist before ReadCategories runs, because it adds to
		/// ModelCategoryElements instead of replacing it.
		/// </summary>
		public DocumentParametersController(UIApplication uiapp)
			: base(uiapp)
		{
			ModelCategoryElements = new List<RVTLibrary.Data.CategoryData2>();
			SelectedCategoryElements = new List<RVTLibrary.Data.CategoryData2>();
			ModelParameterElements = new List<RVTLibrary.Data.SharedParameterData>();
			SelectedParameterElements = new List<RVTLibrary.Data.SharedParameterData>();
			ReadCategories();
			ReadParameters();
		}
		#endregion

		#region Methods (Main)

		/// <summary>
		/// Creates one parameter per category and parameter pair. For example, 2 selected
		/// categories and 3 selected parameters give 6 create calls; if either list is empty,
		/// nothing is created.
		/// </summary>
		public override void Execute()
		{
			foreach (RVTLibrary.Data.CategoryData2 cat in SelectedCategoryElements)
			{
				foreach (RVTLibrary.Data.SharedParameterData param in SelectedParameterElements)
				{
					// Takes name, group, type and visibility from the shared definition and the
					// target from the category converted to a built-in category.
					RVTLibrary.ALTAVAN_Parameter parameter = new RVTLibrary.ALTAVAN_Parameter(param.ParameterName, param.GroupName, param.ParameterType.GetParameterType(), cat.CategoryObj.ToBuiltinCategory(), ParametersGroup, param.Visible);
					if (IsInstanceParameter)
					{
						RVTLibrary.Parameters.CreateInstanceParameter(UiApp, parameter, false);
					}
					else
					{
						RVTLibrary.Parameters.CreateTypeParameter(UiApp, parameter, false);
					}
				}
			}
		}
		/// <summary>
		/// Classifies the document's categories into labelled groups with sorting indexes, adds
		/// five categories looked up by id, then sorts the result and resets the category filter.
		/// </summary>
		public void ReadCategories()
		{
			int[] arrArchitectureCategoriesModel = RVTLibrary.Data.CategoryModel.GetModelCategoriesArchitecture();
			int[] arrArchitectureCategoriesNonModel = RVTLibrary.Data.CategoryModel.GetAnnotationCategoriesArchitecture();
			int[] arrStructuralCategoriesModel = RVTLibrary.Data.CategoryModel.GetModelCategoriesStructure();
			var arrrStructuralCategoriesNonModel = RVTLibrary.Data.CategoryModel.GetAnnotationCategoriesStructure();
			int[] arrStructuralCategoriesAnalytical = RVTLibrary.Data.CategoryModel.GetAnalyticalModelCategoriesStructure();
			int[] arrMechanicalCategoriesModel = RVTLibrary.Data.CategoryModel.GetModelCategoriesMechanical();
			var arrMechanicalCategoriesNonModel = RVTLibrary.Data.CategoryModel.GetAnnotationCategoriesMechanical();
			int[] arrPipingCategoriesModel = RVTLibrary.Data.CategoryModel.GetModelCategoriesPiping();
			var arrPipingCategoriesNonModel = RVTLibrary.Data.CategoryModel.GetAnnotationCategoriesPiping();
			int[] arrElectricalCategoriesModel = RVTLibrary.Data.CategoryModel.GetModelCategoriesElectrical();
			var arrElectricalCategoriesNonModel = RVTLibrary.Data.CategoryModel.GetAnnotationCategoriesPiping();
			int[] arrDocumentCategories = RVTLibrary.Data.CategoryModel.GetDocumentationCategories();
			
			Category tempCategory;
			
			// Get remaining categories

		    foreach (Category Category in UiDoc.Document.Settings.Categories)
		    {
			    // Categories whose id hash matches any of these three are skipped and never appear
			    // in the list.
			    if (Category.Id.GetHashCode() != ((BuiltInCategory)(-2000560)).GetHashCode() &&
					Category.Id.GetHashCode() != BuiltInCategory.OST_Lines.GetHashCode() &&
					Category.Id.GetHashCode() != ((BuiltInCategory)(-2000900)).GetHashCode())
			    {
				    // The else-if order decides the group. A category found in more than one array
				    // gets the first matching label, and one found in none is dropped.
				    if (arrArchitectureCategoriesModel.Contains(Category.Id.GetHashCode()))
				    {
					    ModelCategoryElements.Add(
						    new RVTLibrary.Data.CategoryData2(Category)
						    {
							    CategoryTypeProperty = NETLibrary.Locale._T("Architecture Model Categories"),
							    CategorySortingIndexProperty = 1
						    });
				    }

				    else if (arrStructuralCategoriesModel.Contains(Category.Id.GetHashCode()))
				    {
					    ModelCategoryElements.Add(
						    new RVTLibrary.Data.CategoryData2(Category)
						    {
							    CategoryTypeProperty = NETLibrary.Locale._T("Structure Model Categories"),
							    CategorySortingIndexProperty = 2
						    });
				    }

				    else if (arrStructuralCategoriesAnalytical.Contains(Category.Id.GetHashCode()))
				    {
					    ModelCategoryElements.Add(
						    new RVTLibrary.Data.CategoryData2(Category)
						    {
							    CategoryTypeProperty = NETLibrary.Locale._T("Structure Analytical Model Categories"),
							    CategorySortingIndexProperty = 11
						    });
				    }

				    else if (arrMechanicalCategoriesModel.Contains(Category.Id.GetHashCode()))
				    {
					    ModelCategoryElements.Add(
						    new RVTLibrary.Data.CategoryData2(Category)
						    {
							    CategoryTypeProperty = NETLibrary.Locale._T("Mechanical Model Categories"),
							    CategorySortingIndexProperty = 3
						    });
				    }

				    else if (arrPipingCategoriesModel.Contains(Category.Id.GetHashCode()))
				    {
					    ModelCategoryElements.Add(
						    new RVTLibrary.Data.CategoryData2(Category)
						    {
							    CategoryTypeProperty = NETLibrary.Locale._T("Piping Model Categories"),
							    CategorySortingIndexProperty = 4
						    });
				    }

				    else if (arrElectricalCategoriesModel.Contains(Category.Id.GetHashCode()))
				    {
					    ModelCategoryElements.Add(
						    new RVTLibrary.Data.CategoryData2(Category)
						    {
							    CategoryTypeProperty = NETLibrary.Locale._T("Electrical Model Categories"),
							    CategorySortingIndexProperty = 5
						    });
				    }

				    else if (BuiltInCategory.OST_ProjectInformation.GetHashCode().Equals(Category.Id.GetHashCode()))
				    {
					    ModelCategoryElements.Add(
						    new RVTLibrary.Data.CategoryData2(Category)
						    {
							    CategoryTypeProperty = NETLibrary.Locale._T("Project Information"),
							    CategorySortingIndexProperty = 11
						    });
				    }

				    else if (arrDocumentCategories.Contains(Category.Id.GetHashCode()))
				    {
					    ModelCategoryElements.Add(
						    new RVTLibrary.Data.CategoryData2(Category)
						    {
							    CategoryTypeProperty = NETLibrary.Locale._T("Views/Sheets"),
							    CategorySortingIndexProperty = 20
						    });
				    }
			    }
		    }
			
			
			// now add specific categories
			tempCategory = RVTLibrary.Extensions.ElemExtensions.ToCategory((BuiltInCategory)(-2000181), UiDoc);
			// ToCategory yields null when the category cannot be resolved for this document, and
			// that category is then skipped.
			if (tempCategory != null)
			{
				ModelCategoryElements.Add(
					new RVTLibrary.Data.CategoryData2(tempCategory)
					{
						CategoryTypeProperty = NETLibrary.Locale._T("Architecture Model Categories"),
						CategorySortingIndexProperty = 1
					});
			}

			tempCategory = RVTLibrary.Extensions.ElemExtensions.ToCategory((BuiltInCategory)(-2001390), UiDoc);
			if (tempCategory != null)
			{
				ModelCategoryElements.Add(
					new RVTLibrary.Data.CategoryData2(tempCategory)
					{
						CategoryTypeProperty = NETLibrary.Locale._T("Architecture Model Categories"),
						CategorySortingIndexProperty = 1
					});
			}

			tempCategory = RVTLibrary.Extensions.ElemExtensions.ToCategory((BuiltInCategory)(-2001393), UiDoc);
			if (tempCategory != null)
			{
				ModelCategoryElements.Add(
					new RVTLibrary.Data.CategoryData2(tempCategory)
					{
						CategoryTypeProperty = NETLibrary.Locale._T("Architecture Model Categories"),
						CategorySortingIndexProperty = 1
					});
			}

			tempCategory = RVTLibrary.Extensions.ElemExtensions.ToCategory((BuiltInCategory)(-2001391), UiDoc);
			if (tempCategory != null)
			{
				ModelCategoryElements.Add(
					new RVTLibrary.Data.CategoryData2(tempCategory)
					{
						CategoryTypeProperty = NETLibrary.Locale._T("Architecture Model Categories"),
						CategorySortingIndexProperty = 1
					});
			}

			tempCategory = RVTLibrary.Extensions.ElemExtensions.ToCategory((BuiltInCategory)(-2001392), UiDoc);
			if (tempCategory != null)
			{
				ModelCategoryElements.Add(
					new RVTLibrary.Data.CategoryData2(tempCategory)
					{
						CategoryTypeProperty = NETLibrary.Locale._T("Structure Model Categories"),
						CategorySortingIndexProperty = 2
					});
			}

			// Sorts by group index, then by name. Architecture (1) comes before Structure (2),
			// which comes before Views/Sheets (20).
			ModelCategoryElements = ModelCategoryElements.OrderBy(c => c.CategorySortingIndexProperty).ThenBy(c => c.CategoryNameProperty).ToList();
			// Without this reset, FilteredCategoryElements would still reference the unsorted
			// list, or stay null on first load.
			FilterCategories(null);
		}

		/// <summary>
		/// Reads the path first, then opens the definitions through a new SharedParameters
		/// instance. If it has no definition file, the list stays empty.
		/// </summary>
		public void ReadParameters()
		{
				SharedParametersFile = UiApp.Application.SharedParametersFilename;
				ModelParameterElements = new List<RVTLibrary.Data.SharedParameterData>();
				_sharedParams = new RVTLibrary.SharedParameters(UiApp);
				
				if (_sharedParams.DefFile != null)
				{
					foreach (DefinitionGroup defGroup in _sharedParams.DefFile.Groups)
					{
						foreach (Definition defn in defGroup.Definitions)
						{
							// Flattens every group's definitions into one list; each entry carries
							// its group name for later grouping and filtering.
							ModelParameterElements.Add(new RVTLibrary.Data.SharedParameterData(defn));
						}
					}
				}
				// Sorts by parameter name alone, across all groups.
				ModelParameterElements = ModelParameterElements.OrderBy(p => p.ParameterName).ToList();
				FilterSharedParameters(null);
		}


		/// <summary>
		/// An empty filter shows everything. Otherwise it does a case-insensitive substring match
		/// on the name or the group label. For example, "pipe" keeps every category labelled
		/// "Piping Model Categories".
		/// </summary>
		public void FilterCategories(string filter)
		{

			if (filter.IsEmpty())
			{
				FilteredCategoryElements = ModelCategoryElements;
			}
			else
			{
				FilteredCategoryElements = ModelCategoryElements.Where(c => c.CategoryNameProperty.ContainsIgnoreCase(filter) || c.CategoryTypeProperty.ContainsIgnoreCase(filter)).ToList();
			}

			// Set on every call, so the tree bindings are in place after the first ReadCategories.
			TreeViewCategoryDisplayMembers = "CategoryNameProperty";
			TreeViewCategoryGroupingMembers = "CategoryTypeProperty";
		}

		/// <summary>
		/// Same approach as FilterCategories, matching on the parameter name or the definition
		/// group name.
		/// </summary>
		public void FilterSharedParameters(string filter)
		{
			if (filter.IsEmpty())
			{
				FilteredParameterElements = ModelParameterElements;
			}
			else
			{
				FilteredParameterElements = ModelParameterElements.Where(p => p.ParameterName.ContainsIgnoreCase(filter) || p.GroupName.ContainsIgnoreCase(filter)).ToList();
			}

			TreeViewParameterDisplayMembers = "ParameterName";
			TreeViewParameterGroupingMembers = "GroupName";
		}

		#endregion

		#region Methods (Events)

		/// <summary>
		/// Loads only when the edited path differs from the application's current one. The
		/// parameter lists are not rebuilt here.
		/// </summary>
		internal void LoadFile()
		{
			if (!UiApp.Application.SharedParametersFilename.IsEqualTo(this.SharedParametersFile))
			{
				_sharedParams.LoadFile(SharedParametersFile);
			}
		}
		
		/// <summary>
		/// Moves the item at index i of the current filtered list into the selection. A negative
		/// index is ignored, and an index past the end makes the List indexer throw
		/// ArgumentOutOfRangeException. Checking the same item twice adds it twice, and Execute
		/// then creates it twice.
		/// </summary>
		public void CheckedCategoryToSelected(int i)
		{
			if (i >= 0)
			{
				RVTLibrary.Data.CategoryData2 detail =
					FilteredCategoryElements[i];
				if (detail != null)
				{
					SelectedCategoryElements.Add(detail);
				}
			}
		}

		/// <summary>
		/// Works like CheckedCategoryToSelected, but indexes into FilteredParameterElements, so a
		/// pick made after refiltering refers to the new filtered order.
		/// </summary>
		public void CheckedParameterToSelected(int i)
		{
			if (i >= 0)
			{
				RVTLibrary.Data.SharedParameterData detail =
					FilteredParameterElements[i];
				if (detail != null)
				{
					SelectedParameterElements.Add(detail);
				}
			}
		}

		#endregion
	}
}
