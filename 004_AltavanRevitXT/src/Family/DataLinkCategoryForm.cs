/*
 * Shows a dialog where the user picks document categories and, if wanted, single instance or type
 * parameters for each, and records the picks on a DataLinkCategoryController. FillData sorts the
 * document's categories into discipline groups, and BindCategories binds the list, filtered or
 * not, to the tree. While binding, it tags nodes with sorting indexes that NodeSorter uses to
 * order the groups. The first check of a leaf category loads the exportable parameters of its
 * elements and family types into the controller and adds them as child nodes under instance and
 * type headings. On OK, the tree's check states become DataLinkParameterModel entries and selected
 * categories, and the form closes.
 */
#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Altavan.Library.Components;
using Altavan.RevitXT.Family.Controllers;
using Altavan.RevitXT.Family.Models;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.Controls;
using Altavan.Library;
using Altavan.Library.Extensions;
using LinqExtension = System.Linq.Enumerable;

#endregion

namespace Altavan.RevitXT.Family
{
  public partial class DataLinkCategoryForm : System.Windows.Forms.Form
  {
    #region Constants

    /// <summary>
    /// Group label for view, sheet and view template categories; it is translated each time it is
    /// used.
    /// </summary>
    private const string VIEWS_SHEETS = "Views/Sheets";

    #endregion

    #region Fields

    /// <summary>
    /// Every category the dialog offers, filled by FillData and sorted by name; the Categories
    /// property exposes this same list.
    /// </summary>
    private List<CategoryData2> _categories2 = new List<CategoryData2>();
    /// <summary>
    /// The subset currently bound to the tree. Node BindingIndex values are read as indexes into
    /// this list, so it has to match the last BindCategories call. It is null until the first bind.
    /// </summary>
    private List<CategoryData2> _categories3;

    /// <summary>
    /// Last text typed into the filter box.
    /// </summary>
    private string _filter = string.Empty;

    #endregion

    #region Public members

    /// <summary>
    /// Orders nodes by their Tag as an integer when both tags parse, and by Text otherwise. Tags
    /// hold sorting indexes, so "2" sorts before "10", which a string comparison would reverse.
    /// </summary>
    public class NodeSorter : IComparer
    {
      public int Compare(object x, object y)
      {
        Node nodex = x as Node;
        Node nodey = y as Node;

        int intX = 0;
        int intY = 0;

        if (int.TryParse(nodex.Tag.ToString(), out intX) &&
            int.TryParse(nodey.Tag.ToString(), out intY))
        {
          return intX.CompareTo(intY);
        }

        // Fallback used when either tag is not numeric.
        return string.Compare(nodex.Text, nodey.Text);
      }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Controller must be created before FillData runs, because FillData reads Controller.Doc and
    /// Controller.UiDoc.
    /// </summary>
    internal DataLinkCategoryForm(UIApplication uiapp)
    {
      InitializeComponent();

      // Initializing members

      Controller = new DataLinkCategoryController(uiapp);

      // Localizing

      ControlLocalizator.Localize(this);

      // The window title is taken from the designer's Tag value, passed through the translation
      // extension.
      Text = Tag.ToString()._T();

      treeCategory.TextBoxFilter.TextChanged += TextBoxFilter_TextChanged;

      // Fixing font scaling issues

      WindowHandle.FixDisplayScaling(this);

      // Builds and binds the category list before AfterCheck is hooked, so nothing during the
      // first bind reaches TreeView_AfterCheck.
      FillData();

      treeCategory.TreeView.AfterCheck += TreeView_AfterCheck;
      treeCategory.TreeView.Select();

      // Expand the first node

      if (treeCategory.TreeView.Nodes.Count > 0 && treeCategory.TreeView.Nodes[0].HasChildNodes)
      {
        // Selects the first category under the first group; eTreeAction.Code is passed as the
        // action for this selection.
        treeCategory.TreeView.SelectNode(treeCategory.TreeView.Nodes[0].Nodes[0], eTreeAction.Code);
      }
    }

    #endregion

    #region Methods

    #region Public methods

    private void DataLinkCategoryForm_Load(object sender, EventArgs e)
    {}

    /// <summary>
    /// Loads parameter nodes for a leaf category once it is checked or partly checked. The test on
    /// Nodes.Count == 0 limits this to the category's first check: after the parameter nodes are
    /// added, the node has children and later checks skip it.
    /// </summary>
    private void TreeView_AfterCheck(object sender, AdvTreeCellEventArgs e)
    {
      Controller.ResetModel();

      // The event carries a cell, and its Parent is the node that owns the cell.
      var node = e.Cell.Parent;
      if (node != null && node.CheckState != CheckState.Unchecked && node.Nodes.Count == 0)
      {
        if (node.BindingIndex >= 0)
        {
          // BindingIndex is an index into _categories3, the list bound at the last BindCategories
          // call.
          var bic = _categories3[node.BindingIndex].CategoryObj.ToBuiltinCategory();
          var elements = Selection.GetFromModel(Controller.Doc, bic);
          var types = Selection.GetFamilies(Controller.Doc, bic);

          foreach (var elem in elements)
          {
            // The key is the element name, then "-", then its object type text. Elements whose key
            // is already in Controller.Families are skipped, so their parameters are added only
            // once across checks.
            var key = elem.Name;

            var objType = elem.GetObjectType();
            if (objType != null)
            {
              key = key.ConcatWith("-").ConcatWith(objType.ToString());
            }

            if (Controller.Families.Contains(key))
            {
              continue;
            }

            foreach (var parameter in elem.GetVisibleParameters())
            {
              if (BIMQLController.IsParameterExportable(parameter, Controller.Doc))
              {
                // The flag is true here and false in the type loop below. The node building
                // further down splits Controller.Model on IsInstance.
                Controller.AddParameter(parameter, true);
              }
            }

            Controller.Families.Add(key);
          }

          foreach (var type in types)
          {
            // Same dedupe for family types. They are keyed by type name plus the family category
            // name and tracked in Controller.Types.
            var key = type.Name;

            if (type.GetFamilyCategory() != null)
            {
              key = key.ConcatWith("-").ConcatWith(type.GetFamilyCategory().Name);
            }

            if (Controller.Types.Contains(key))
            {
              continue;
            }

            foreach (var parameter in type.GetFamilyParameters())
            {
              if (BIMQLController.IsParameterExportable(parameter, Controller.Doc))
              {
                Controller.AddParameter(parameter, false);
              }
            }

            Controller.Types.Add(key);
          }

          // Instance entries are sorted by group, then by name, so the loop below can group them
          // in a single pass.
          var list = LinqExtension.ToList(LinqExtension.ThenBy(
            LinqExtension.OrderBy(
              LinqExtension.Where(Controller.Model, m => m.IsInstance),
              m => m.ParameterGroup),
            m => m.ParameterName));

          if (list.Count > 0)
          {
            // btnOK_Click reads the Tag on this heading node as the ApplyTo value.
            var instParamGroup = new Node(Controller.InstanceParameterString)
            {
              Tag = Controller.InstanceString
            };
            Node paramGroup = null;

            // A new group node starts whenever the group text changes between neighbouring
            // entries, and the finished group is attached before it is replaced. For groups [A, A,
            // B] this gives A with two parameters and B with one.
            foreach (var pair in list)
            {
              if (paramGroup == null || paramGroup.Text.IsNotEqualTo(pair.ParameterGroup))
              {
                if (paramGroup != null)
                {
                  instParamGroup.Nodes.Add(paramGroup);
                }

                paramGroup = new Node(pair.ParameterGroup)
                {
                  CheckBoxVisible = true
                };
              }

              // Each leaf keeps its model entry in Tag, and btnOK_Click reads ParameterName from
              // it.
              var paramName = new Node(pair.ParameterName)
              {
                Tag = pair,
                CheckBoxVisible = true
              };

              paramGroup.Nodes.Add(paramName);
            }

            // The last group is attached only here, after the loop.
            if (paramGroup != null)
            {
              instParamGroup.Nodes.Add(paramGroup);
            }

            node.Nodes.Add(instParamGroup);
          }

          // Same build for type parameters, placed under a second heading.
          list = LinqExtension.ToList(LinqExtension.ThenBy(
            LinqExtension.OrderBy(
              LinqExtension.Where(Controller.Model, m => !m.IsInstance),
              m => m.ParameterGroup),
            m => m.ParameterName));

          if (list.Count > 0)
          {
            var typeParamGroup = new Node(Controller.TypeParameterString)
            {
              Tag = Controller.TypeString
            };
            Node paramGroup = null;

            foreach (var pair in list)
            {
              if (paramGroup == null || paramGroup.Text.IsNotEqualTo(pair.ParameterGroup))
              {
                if (paramGroup != null)
                {
                  typeParamGroup.Nodes.Add(paramGroup);
                }

                paramGroup = new Node(pair.ParameterGroup)
                {
                  CheckBoxVisible = true
                };
              }

              var paramName = new Node(pair.ParameterName)
              {
                Tag = pair,
                CheckBoxVisible = true
              };

              paramGroup.Nodes.Add(paramName);
            }

            if (paramGroup != null)
            {
              typeParamGroup.Nodes.Add(paramGroup);
            }

            node.Nodes.Add(typeParamGroup);
          }
        }
      }
    }

    /// <summary>
    /// Each change rebuilds the tree and clears all nodes, so check states and loaded parameter
    /// nodes are lost when the filter text changes.
    /// </summary>
    private void TextBoxFilter_TextChanged(object sender, EventArgs e)
    {
      _filter = treeCategory.TextBoxFilter.Text;

      BindCategories(_filter);
    }

    /// <summary>
    /// Rebuilds both selection lists from scratch. It walks the group nodes, then categories, then
    /// the ApplyTo headings, then parameter groups, then parameters.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
      Controller.SelectedParameters.Clear();
      Controller.SelectedCategories.Clear();
      foreach (Node grpNode in treeCategory.TreeView.Nodes)
      {
        foreach (Node catNode in grpNode.Nodes)
        {
          if (catNode.CheckState != CheckState.Unchecked && catNode.BindingIndex >= 0)
          {
            var category = _categories3[catNode.BindingIndex];
            // ApplyTo "*" with no parameter name stands for the whole category. This is the entry
            // added when the category is fully checked.
            var model = new DataLinkParameterModel
            {
              CategoryName = category.CategoryNameProperty,
              ApplyTo = "*"
            };
            // A partly checked category is split into one entry per checked heading, or, under a
            // partly checked heading, one entry per checked parameter.
            if (catNode.CheckState == CheckState.Indeterminate)
            {
              foreach (Node applyToNode in catNode.Nodes)
              {
                if (applyToNode.CheckState != CheckState.Unchecked)
                {
                  // The heading's Tag, set from Controller.InstanceString or Controller.TypeString
                  // when the nodes were built.
                  model.ApplyTo = applyToNode.Tag.ToString();
                  model.ParameterName = "*";
                  if (applyToNode.CheckState == CheckState.Indeterminate)
                  {
                    foreach (Node paramGrpNode in applyToNode.Nodes)
                    {
                      if (paramGrpNode.CheckState != CheckState.Unchecked)
                      {
                        foreach (Node paramNode in paramGrpNode.Nodes)
                        {
                          if (paramNode.CheckState != CheckState.Unchecked)
                          {
                            var categoryModel = paramNode.Tag as DataLinkCategoryModel;
                            if (categoryModel != null)
                            {
                              model.ParameterName = categoryModel.ParameterName;

                              Controller.SelectedParameters.Add(model);
                              // The model is cloned after it is added, so later assignments change
                              // a fresh copy and not the entry already in the list.
                              model = model.Clone() as DataLinkParameterModel;
                            }
                          }
                        }
                      }
                    }
                  }
                  else if (applyToNode.CheckState == CheckState.Checked)
                  {
                    Controller.SelectedParameters.Add(model);
                    model = model.Clone() as DataLinkParameterModel;
                  }
                }
                else if (catNode.CheckState == CheckState.Checked)
                {
                  Controller.SelectedParameters.Add(model);
                  model = model.Clone() as DataLinkParameterModel;
                }
              }
            }
            else
            {
              Controller.SelectedParameters.Add(model);
              model = model.Clone() as DataLinkParameterModel;
            }
            // The category is recorded once for each checked or partly checked category node.
            Controller.SelectedCategories.Add(category);
          }
        }
      }

      // The designer gives btnOK DialogResult.OK, so the caller sees OK after Close.
      Close();
    }

    #endregion

    #region TreeView managment

    /// <summary>
    /// Runs for each node created while the DataSource is bound. It sets the node's Tag, and its
    /// parent group's Tag, to the category's sorting index, so NodeSorter orders groups by
    /// discipline rather than by name.
    /// </summary>
    private void TreeView_Category_DataNodeCreated(object sender, DataNodeEventArgs e)
    {
      var data = e.DataItem as CategoryData2;

      if (data != null)
      {
        e.Node.Tag = data.CategorySortingIndexProperty.ToString();

        if (e.Node.Parent != null)
        {
          e.Node.Parent.Tag = data.CategorySortingIndexProperty.ToString();
        }
      }
    }

    #endregion

    #region Non-public methods

    /// <summary>
    /// Collects categories into _categories2, sorts them and binds them with no filter.
    /// </summary>
    public void FillData()
    {
      // Id lists for each discipline and kind; each document category is compared against them
      // through the hash code of its Id.
      var modelcatarch = CategoryModel.GetModelCategoriesArchitecture();
      var annotcatarch = CategoryModel.GetAnnotationCategoriesArchitecture();
      var modelcatstrc = CategoryModel.GetModelCategoriesStructure();
      var annotcatstrc = CategoryModel.GetAnnotationCategoriesStructure();
      var modelcatmech = CategoryModel.GetModelCategoriesMechanical();
      var annotcatmech = CategoryModel.GetAnnotationCategoriesMechanical();
      var modelcatpipe = CategoryModel.GetModelCategoriesPiping();
      var annotcatpipe = CategoryModel.GetAnnotationCategoriesPiping();
      var modelcatelec = CategoryModel.GetModelCategoriesElectrical();
      var annotcatelec = CategoryModel.GetAnnotationCategoriesElectrical();
      var vscategories = CategoryModel.GetDocumentationCategories();
      var vtcategories = CategoryModel.GetDocumentationTemplateCategories();

      // Model

      foreach (Autodesk.Revit.DB.Category category in Controller.Doc.Settings.Categories)
      {
        // Else-if chain: a category goes only into the first list it matches, in this order.
        // Indexes 1 to 5 are model groups and 6 to 10 are annotation groups, so the model groups
        // sort first.
        if (LinqExtension.Contains(modelcatarch, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Architecture Model Categories"._T(), CategorySortingIndexProperty = 1 });
        }
        else if (LinqExtension.Contains(annotcatarch, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Architecture Annotation Categories"._T(), CategorySortingIndexProperty = 6 });
        }
        else if (LinqExtension.Contains(modelcatstrc, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Structure Model Categories"._T(), CategorySortingIndexProperty = 2 });
        }
        else if (LinqExtension.Contains(annotcatstrc, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Structure Annotation Categories"._T(), CategorySortingIndexProperty = 7 });
        }
        else if (LinqExtension.Contains(modelcatmech, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Mechanical Model Categories"._T(), CategorySortingIndexProperty = 3 });
        }
        else if (LinqExtension.Contains(annotcatmech, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Mechanical Annotation Categories"._T(), CategorySortingIndexProperty = 8 });
        }
        else if (LinqExtension.Contains(modelcatpipe, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Piping Model Categories"._T(), CategorySortingIndexProperty = 4 });
        }
        else if (LinqExtension.Contains(annotcatpipe, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Piping Annotation Categories"._T(), CategorySortingIndexProperty = 9 });
        }
        else if (LinqExtension.Contains(modelcatelec, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Electrical Model Categories"._T(), CategorySortingIndexProperty = 5 });
        }
        else if (LinqExtension.Contains(annotcatelec, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = "Electrical Annotation Categories"._T(), CategorySortingIndexProperty = 10 });
        }
        else if (LinqExtension.Contains(vscategories, category.Id.GetHashCode()))
        {
          _categories2.Add(new CategoryData2(category) { CategoryTypeProperty = VIEWS_SHEETS.Translate(), IsAssembly = false, CategorySortingIndexProperty = 20 });

          // A view category that is also in the template list gets a second entry named View
          // Templates, with SkipViewTemplates set to false.
          if (LinqExtension.Contains(vtcategories, category.Id.GetHashCode()))
          {
            _categories2.Add(new CategoryData2(category) { CategoryNameProperty = "View Templates".Translate(), CategoryTypeProperty = VIEWS_SHEETS.Translate(), CategorySortingIndexProperty = 20, SkipViewTemplates = false });
          }
        }
      }

      // Fixed built-in categories are added outside the document loop, each one only when
      // ToCategory returns a category.
      var cat = ((BuiltInCategory)(-2000181)).ToCategory(Controller.UiDoc);
      if (cat != null)
      {
        _categories2.Add(new CategoryData2(cat) { CategoryTypeProperty = "Architecture Model Categories"._T(), CategorySortingIndexProperty = 1 });
      }
      cat = ((BuiltInCategory)(-2001390)).ToCategory(Controller.UiDoc);
      if (cat != null)
      {
        _categories2.Add(new CategoryData2(cat) { CategoryTypeProperty = "Architecture Model Categories"._T(), CategorySortingIndexProperty = 1 });
      }
      cat = ((BuiltInCategory)(-2001393)).ToCategory(Controller.UiDoc);
      if (cat != null)
      {
        _categories2.Add(new CategoryData2(cat) { CategoryTypeProperty = "Architecture Model Categories"._T(), CategorySortingIndexProperty = 1 });
      }
      cat = ((BuiltInCategory)(-2001391)).ToCategory(Controller.UiDoc);
      if (cat != null)
      {
        _categories2.Add(new CategoryData2(cat) { CategoryTypeProperty = "Architecture Model Categories"._T(), CategorySortingIndexProperty = 1 });
      }
      cat = ((BuiltInCategory)(-2001392)).ToCategory(Controller.UiDoc);
      if (cat != null)
      {
        _categories2.Add(new CategoryData2(cat) { CategoryTypeProperty = "Structure Model Categories"._T(), CategorySortingIndexProperty = 2 });
      }
      // Materials and Worksets are name-only entries in their own groups, with indexes 21 and 22,
      // so they sort after Views/Sheets at 20.
      _categories2.Add(new CategoryData2("Materials") { CategoryTypeProperty = "Materials"._T(), CategorySortingIndexProperty = 21 });
      _categories2.Add(new CategoryData2("Worksets") { CategoryTypeProperty = "Worksets"._T(), CategorySortingIndexProperty = 22 });
      cat = ((BuiltInCategory)(-2000510)).ToCategory(Controller.UiDoc);
      if (cat != null)
      {
        _categories2.Add(new CategoryData2(cat) { CategoryTypeProperty = VIEWS_SHEETS.Translate(), CategorySortingIndexProperty = 20 });
      }
      // Sorted by name, so the filtered list in BindCategories, which keeps this order, stays
      // alphabetical.
      _categories2 = LinqExtension.ToList(LinqExtension.OrderBy(_categories2, c => c.CategoryNameProperty));

      BindCategories(string.Empty);
    }

    /// <summary>
    /// Rebuilds the tree from _categories2, filtered by a case-insensitive substring match on the
    /// category name; an empty filter binds the whole list.
    /// </summary>
    private void BindCategories(string filter)
    {
      if (filter.Length > 0)
      {
        _categories3 = LinqExtension.ToList(LinqExtension.Where(_categories2, c => c.CategoryNameProperty.IndexOf(filter, StringComparison.OrdinalIgnoreCase) != -1));
      }
      else
      {
        _categories3 = LinqExtension.ToList(LinqExtension.OrderBy(_categories2, c => c.CategoryNameProperty));
      }

      treeCategory.TreeView.BeginUpdate();

      treeCategory.TreeView.Nodes.Clear();

      // The handler is attached only while DataSource is set, so the tags it writes exist before
      // the Sort call below. It is removed afterwards, so nodes created later are not tagged.
      treeCategory.TreeView.DataNodeCreated += TreeView_Category_DataNodeCreated;

      treeCategory.TreeView.DataSource = _categories3;
      treeCategory.TreeView.DisplayMembers = "CategoryNameProperty";
      // Grouping by CategoryTypeProperty gives each category a group parent node; btnOK_Click's
      // walk relies on this two-level layout.
      treeCategory.TreeView.GroupingMembers = "CategoryTypeProperty";

      treeCategory.TreeView.Nodes.Sort(new NodeSorter());

      treeCategory.TreeView.DataNodeCreated -= TreeView_Category_DataNodeCreated;

      treeCategory.TreeView.EndUpdate();
    }

    #endregion

    #endregion

    #region Properties

    #region Public properties

    /// <summary>
    /// Returns the full, unfiltered list itself, not a copy.
    /// </summary>
    internal List<CategoryData2> Categories
    {
      get { return _categories2; }
    }

    /// <summary>
    /// Set in the constructor. It provides the document and holds the selections made on OK.
    /// </summary>
    internal DataLinkCategoryController Controller { get; set; }

    #endregion

    #endregion
  }
}
