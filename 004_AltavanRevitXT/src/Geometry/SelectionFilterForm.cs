/*
 * Dialog for choosing Revit elements. The user collects them from the current selection, the whole
 * model or the active view, sees them in a checkable tree grouped by a chosen order, and on OK has
 * Revit's selection replaced with the elements of the checked leaves. Collected elements go into
 * _elements under a comparison key. FillElementTreeView sorts them into _items and binds that list
 * to the tree, and each leaf's BindingIndex points back into _items. When the last grouping entry
 * is active, a property pane lists parameters of the checked elements and their values, and
 * SelectElements keeps only elements that pass the chosen comparison. The _updating and
 * _initializing flags silence event handlers while PrepareDialog and the constructor preset
 * controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Altavan.Library;
using Altavan.Library.Components;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.Properties;
using Altavan.RevitXT.Properties;
using Document = Autodesk.Revit.DB.Document;
using View = Autodesk.Revit.DB.View;
using Selection = Autodesk.Revit.UI.Selection.Selection;

namespace Altavan.RevitXT.Geometry
{
 using Family = Autodesk.Revit.DB.Family;

 /// <summary>
 /// Shown as a dialog: btnOK and btnCancel carry DialogResult OK and Cancel, so the caller learns
 /// which one closed it, and only OK changes Revit's selection.
 /// </summary>
 public class SelectionFilterForm : System.Windows.Forms.Form
 {
  private Document _doc;
  private UIApplication _uiApplication;
  private Autodesk.Revit.ApplicationServices.Application _app;
  private Selection _selection;
  private ProjectUnitData _pud;
  /// <summary>
  /// Elements found in Revit's selection when the dialog opened; rbFromSelection_Click points
  /// _elements back at this same dictionary instead of collecting again.
  /// </summary>
  private Dictionary<string, SelectionFilterData> _selectionElements = new Dictionary<string, SelectionFilterData>();
  /// <summary>
  /// Working set keyed by SelectionFilterData.GetComparisonKey(); the model and active-view
  /// handlers swap in a new dictionary before collecting, because AddTreeDataItem merges into
  /// existing keys and stale entries would inflate the groups.
  /// </summary>
  private Dictionary<string, SelectionFilterData> _elements;
  private SelectionFilterComboData _groupingData;
  /// <summary>
  /// Sorted list bound to the tree; leaf BindingIndex values index into it, so it must not be
  /// rebuilt between filling the tree and reading its nodes.
  /// </summary>
  private List<SelectionFilterData> _items = new List<SelectionFilterData>();
  /// <summary>
  /// When true, FillElementTreeView checks every node after binding; set for the selection source,
  /// cleared for model and active view.
  /// </summary>
  private bool _treeChecked;
  /// <summary>
  /// True only inside the constructor, so restoring chkSelectAnnotationCategories in PrepareDialog
  /// does not trigger a model collection.
  /// </summary>
  private bool _initializing;
  /// <summary>
  /// Set while PrepareDialog binds and presets cmbSelection, so cmbSelection_SelectedIndexChanged
  /// does not resize panes and fill the tree before any elements exist.
  /// </summary>
  private bool _updating;
  private List<ValueCompareData> _valueComparer = new List<ValueCompareData>();
  private Selection _ss;
  /// <summary>
  /// Ids gathered by SelectElements during one SetSelectionFromTreeView call; recreated empty each
  /// time.
  /// </summary>
  private List<ElementId> _ids;
  private IContainer components;
  private Button btnCancel;
  private Button btnOK;
  private RadioButton rbFromSelection;
  private RadioButton rbFromModel;
  private TreeViewToolbar treeElements;
  private Telerik.WinControls.UI.RadDropDownList cmbSelection;
  private Label label1;
  private GroupBox groupBox1;
  private GroupBox grpElements;
  private RadioButton rbFromActiveView;
  private GroupBox groupBox3;
  private PictureBox picPreview;
  private PictureBox pictureBox1;
  private PictureBox pictureBox2;
  private PictureBox pictureBox3;
  private CheckBox chkSelectAnnotationCategories;
  private List<Element> _checkedElements = new List<Element>();
  private GroupBox grpProperties;
  private TelerikGroupedComboBox cmbName1;
  private Telerik.WinControls.UI.RadDropDownList cmbValue1;
  private Telerik.WinControls.UI.RadDropDownList cmbOperator1;
  private CheckBox chkShowCommon;
  /// <summary>
  /// Grouping orders offered in cmbSelection; its last entry switches on the property pane, because
  /// several methods test SelectedIndex == Count - 1.
  /// </summary>
  private List<SelectionFilterComboData> _grpData = new List<SelectionFilterComboData>();

  /// <summary>
  /// Fields read by PrepareDialog (_doc, _selection, _pud) are assigned before it runs, and it
  /// needs them to count the selection and collect elements. The active view radio text gets the
  /// view name appended, e.g. "From Active View [Level 1]".
  /// </summary>
  public SelectionFilterForm(UIApplication app)
  {
   InitializeComponent();
   _initializing = true;
   ControlLocalizator.Localize(this);
   Text = Locale._T(Tag.ToString());
   WindowHandle.FixDisplayScaling(this);
   LocalizeTree(treeElements);
   TelerikUtilities.SetTheme(cmbSelection);
   TelerikUtilities.SetTheme(cmbName1);
   TelerikUtilities.SetTheme(cmbOperator1);
   TelerikUtilities.SetTheme(cmbValue1);
   cmbName1.DropDownMinSize = new Size(0, 300);
   _uiApplication = app;
   _doc = app.ActiveUIDocument.Document;
   var uiDoc = app.ActiveUIDocument;
   _pud = new ProjectUnitData(_doc.MyUnits());
   _app = _doc.Application;
   _selection = uiDoc.Selection;
   _elements = new Dictionary<string, SelectionFilterData>();
   rbFromActiveView.Text = $"{rbFromActiveView.Text} [{_doc.ActiveView.Name}]";
   PrepareDialog();
   _initializing = false;
  }

  /// <summary>
  /// Finds the first collected group whose DescriptionProperty equals the selected node's text,
  /// ignoring case, and previews its family only when that group's first element is a
  /// FamilyInstance.
  /// </summary>
  private void TreeView_SelectionChanged(object sender, EventArgs e)
  {
   var node = treeElements.TreeView.SelectedNode;
   if (node != null)
   {
    var name = node.Text;
    // Cleared first so a node without a family leaves no image from an earlier node.
    picPreview.Image = null;
    foreach (var sfd in _elements.Values)
    {
     if (string.Compare(sfd.DescriptionProperty, name, true) == 0)
     {
      // Only Elements[0] decides, and the search stops at the first match either way, so a mixed
      // group whose first element is not a family instance shows nothing.
      if (!(sfd.Elements[0] is FamilyInstance fi))
      {
       return;
      }

      var family = fi.Symbol.Family;
      if (family != null)
       GetSelectedPreview(family);
      return;
     }
    }
   }
  }

  /// <summary>
  /// The selection is applied before saving settings; the form then closes through the button's
  /// DialogResult.
  /// </summary>
  private void btnOK_Click(object sender, EventArgs e)
  {
   SetSelectionFromTreeView();
   Settings.Default.SelectionString = cmbSelection.Text;
   Settings.Default.SelectAnnotationCategories = chkSelectAnnotationCategories.Checked;
   Settings.Default.Save();
  }

  private void btnCancel_Click(object sender, EventArgs e)
  {
   Close();
  }

  /// <summary>
  /// Layout is suspended so the width change in SelectionMethod reflows both group boxes once; the
  /// tree is rebuilt afterwards because the grouping and display members changed.
  /// </summary>
  private void cmbSelection_SelectedIndexChanged(object sender, EventArgs e)
  {
   if (_updating)
   {
    return;
   }

   SuspendLayout();
   grpProperties.SuspendLayout();
   grpElements.SuspendLayout();
   SelectionMethod();
   grpElements.ResumeLayout();
   grpProperties.ResumeLayout();
   ResumeLayout();
   FillElementTreeView();
  }

  /// <summary>
  /// With the last grouping, the properties box is shown and the elements box shrinks to fit beside
  /// it: a form Width of 750 and a properties box 201 wide leave 750 - 40 - 201 = 509 for
  /// grpElements.
  /// </summary>
  private void SelectionMethod()
  {
   var groupCount = cmbSelection.Items.Count;
   // If the Active Toggle was user defined, then we need to show the user property pane
   if (cmbSelection.SelectedIndex == groupCount - 1)
   {
    grpProperties.Visible = true;
    grpElements.Width = Width - 40 - grpProperties.Width;
   }

   else
   {
    grpProperties.Visible = false;
    grpElements.Width = Width - 40;
   }
  }

  /// <summary>
  /// Reuses the dictionary from GetSelectedElements and rechecks every node, so the whole original
  /// selection is preselected again; the annotation option is disabled because only model
  /// collection reads it.
  /// </summary>
  private void rbFromSelection_Click(object sender, EventArgs e)
  {
   _elements = _selectionElements;
   treeElements.TreeView.Nodes.Clear();
   _treeChecked = true;
   chkSelectAnnotationCategories.Enabled = false;
   FillElementTreeView();
   UpdateProps();
  }

  /// <summary>
  /// A fresh dictionary is needed because AddTreeDataItem appends to existing keys; reusing the old
  /// one would double every group.
  /// </summary>
  private void rbFromModel_Click(object sender, EventArgs e)
  {
   chkSelectAnnotationCategories.Enabled = true;
   _elements = new Dictionary<string, SelectionFilterData>();
   GetModelElements();
   treeElements.ExpandNodes();
   UpdateProps();
  }

  /// <summary>
  /// Same reset as the model source; the active view source ignores the annotation option, so the
  /// checkbox is disabled.
  /// </summary>
  private void rbFromActiveView_Click(object sender, EventArgs e)
  {
   chkSelectAnnotationCategories.Enabled = false;
   _elements = new Dictionary<string, SelectionFilterData>();
   GetActiveViewElements();
   treeElements.ExpandNodes();
   UpdateProps();
  }

  /// <summary>
  /// Recollects model elements with the new annotation setting; ignored while the constructor
  /// restores the saved value.
  /// </summary>
  private void chkSelectAnnotationCategories_CheckedChanged(object sender, EventArgs e)
  {
   if (_initializing)
   {
    return;
   }

   _elements = new Dictionary<string, SelectionFilterData>();
   GetModelElements();
  }

  /// <summary>
  /// Check states can change on mouse up, so the parameter list is rebuilt from the newly checked
  /// leaves.
  /// </summary>
  private void TreeView_NodeMouseUp(object sender, DevComponents.AdvTree.TreeNodeMouseEventArgs e)
  {
   UpdateProps();
  }

  /// <summary>
  /// Only in property mode: fills cmbValue1 with the chosen parameter's values, taken from elements
  /// of checked leaves under top nodes that are checked or partly checked. It walks exactly three
  /// levels (top, middle, leaf), matching groupings of three members.
  /// </summary>
  private void cmbName1_SelectedIndexChanged(object sender, EventArgs e)
  {
   var groupCount = cmbSelection.Items.Count;
   // Empty the list
   if (cmbSelection.SelectedIndex == groupCount - 1)
   {
    cmbValue1.Items.Clear();

    // Creates the list of available values
    foreach (DevComponents.AdvTree.Node node in treeElements.TreeView.Nodes)
    {
     if (node.Checked ||
         node.CheckState == CheckState.Indeterminate)
     {
      var paramValues = new List<string>();
      var valueIsNumeric = false;

      foreach (DevComponents.AdvTree.Node subNode in node.Nodes)
      {
       foreach (DevComponents.AdvTree.Node subSubNode in subNode.Nodes)
       {
        if (subSubNode.BindingIndex >= 0)
        {
         if (subSubNode.Checked)
         {
          // Reset the filter value
          cmbValue1.Text = string.Empty;
          foreach (
           var checkedElements in
           _items[subSubNode.BindingIndex].Elements)
          {
           if (checkedElements.GetObjectType() != null)
           {
            if (cmbName1.SelectedItem != null && cmbName1.SelectedItem.Value != null)
            {
             if (cmbName1.SelectedItem.Value is CheckedParameterData parameterInfo)
             {
              var parameterName = parameterInfo.ParameterName;
              Parameter checkedParameter = null;
              // Instance parameters are read from the element itself, type parameters from the
              // element's type via GetObjectType.
              if (parameterInfo.InstanceParamter)
                checkedParameter = checkedElements.GetParameterByName(parameterName);
              else
                checkedParameter = checkedElements.GetObjectType().GetParameterByName(parameterName);
              if (checkedParameter != null)
              {
               // One Double or Integer parameter is enough to switch the whole list to numeric
               // ordering.
               if (valueIsNumeric == false)
               {
                if (checkedParameter.StorageType ==
                    StorageType.Double ||
                    checkedParameter.StorageType ==
                    StorageType.Integer)
                {
                 valueIsNumeric = true;
                }
               }

               var stringValue = checkedParameter.ParseParameter(checkedElements);
               if (stringValue != null)
               {
                paramValues.Add(stringValue);
               }
              }
             }
            }
           }
          }
         }
        }
       }
      }

      // Sorting differs by kind: values "10", "9", "10" become "9", "10" numerically but "10", "9"
      // as strings.
      if (valueIsNumeric)
      {
       paramValues = paramValues.Distinct().OrderBy(v => v.ToDouble())
        .ToList();
      }

      else
      {
       paramValues = paramValues.Distinct().OrderBy(v => v)
        .ToList();
      }

      foreach (var v in paramValues)
      {
       cmbValue1.Items.Add(v);
      }
     }
    }
   }
  }

  private void chkShowDistinct_CheckedChanged(object sender, EventArgs e)
  {
   UpdateProps();
  }

  private void ButtonInvert_Click(object sender, EventArgs e)
  {
   UpdateProps();
  }

  private void ButtonCheckNone_Click(object sender, EventArgs e)
  {
   UpdateProps();
  }

  private void ButtonCheckAll_Click(object sender, EventArgs e)
  {
   UpdateProps();
  }

  /// <summary>
  /// Hides the filter box, filter button, label, separator and expand/collapse-selected buttons,
  /// and calls TALNENIX_MultiSelectSameParent on the tree.
  /// </summary>
  private void LocalizeTree(TreeViewToolbar tree)
  {
   tree.ButtonExpandSelected.Visible = false;
   tree.ButtonCollapseSelected.Visible = false;
   tree.ButtonExpandFirst.Visible = true;
   tree.TreeView.TALNENIX_MultiSelectSameParent();

   tree.ToolStripSeparator2.Visible = false;
   tree.TextBoxFilter.Visible = false;
   tree.ToolStripLabel.Visible = false;
   tree.TALNENIX_ShowFilterButton = false;
  }

  /// <summary>
  /// Order matters: grouping entries are bound while _updating is set, the saved grouping is
  /// restored, and the annotation flag is restored while _initializing still silences its handler.
  /// Then the element source is chosen and the tree filled, node and toolbar handlers are attached,
  /// operators are bound, and SelectionMethod sizes the panes for the restored grouping.
  /// </summary>
  private void PrepareDialog()
  {
   _updating = true;
   // Grouping Order
   _grpData.Clear();
   _grpData.Add(new SelectionFilterComboData(Locale._T("CategoryFilterGroup"),
    "DescriptionProperty,CountProperty",
    "CategoryProperty,FamilyProperty,TypeProperty",
    "CategoryProperty", SortType.SortByString, "asc"));
   _grpData.Add(new SelectionFilterComboData(Locale._T("WorksetFilterGroup"),
    "DescriptionProperty,CountProperty",
    "WorksetProperty,CategoryProperty,FamilyProperty",
    "WorksetProperty", SortType.SortByString, "asc"));
   _grpData.Add(new SelectionFilterComboData(Locale._T("CategoryAndLevelFilterGroup"),
    "DescriptionProperty,CountProperty",
    "CategoryProperty,LevelProperty,FamilyProperty",
    "CategoryProperty", SortType.SortByString, "asc"));
   // Only this entry uses SortByDouble, so FillElementTreeView sorts it with a double key rather
   // than a string key.
   _grpData.Add(new SelectionFilterComboData(Locale._T("LevelFilterGroup"),
    "DescriptionProperty,CountProperty",
    "LevelProperty,CategoryProperty,FamilyProperty",
    "ElevationProperty", SortType.SortByDouble, "asc"));
   _grpData.Add(new SelectionFilterComboData(Locale._T("RoomFilterGroup"),
    "DescriptionProperty,CountProperty",
    "RoomProperty,LevelProperty,CategoryProperty,FamilyProperty",
    "RoomProperty", SortType.SortByString, "asc"));
   _grpData.Add(new SelectionFilterComboData(Locale._T("SpaceFilterGroup"),
    "DescriptionProperty,CountProperty",
    "SpaceProperty,LevelProperty,CategoryProperty,FamilyProperty",
    "SpaceProperty", SortType.SortByString, "asc"));
   _grpData.Add(new SelectionFilterComboData(Locale._T("FamilyFilterGroup"),
    "DescriptionProperty,CountProperty",
    "FamilyProperty",
    "FamilyProperty", SortType.SortByString, "asc"));
   _grpData.Add(new SelectionFilterComboData(Locale._T("PhaseFilterGroup"),
    "DescriptionProperty,CountProperty",
    "PhaseProperty,CategoryProperty,FamilyProperty",
    "PhaseProperty", SortType.SortByString, "asc"));
   // Must stay last: property mode is detected purely by this entry's position.
   _grpData.Add(new SelectionFilterComboData(Locale._T("CategoryPropertyGroup"),
    "DescriptionProperty,CountProperty",
    "CategoryProperty,FamilyProperty",
    "CategoryProperty", SortType.SortByString, "asc"));

   cmbSelection.BeginUpdate();
   cmbSelection.DataSource = _grpData;
   cmbSelection.DisplayMember = "DisplayName";
   cmbSelection.EndUpdate();

   // An empty or unknown saved name, or a match at index 0, falls back to the first entry.
   var comboString = Settings.Default.SelectionString;
   var stringCount =
    _grpData.Where(d => d.DisplayName.CompareTo(comboString) == 0).FirstOrDefault();
   if (comboString.Length > 0 && stringCount != null &&
       cmbSelection.Items.IndexOf(stringCount.DisplayName) > 0)
   {
    cmbSelection.SelectedIndex = cmbSelection.Items.IndexOf(stringCount.DisplayName);
   }

   else
   {
    cmbSelection.SelectedIndex = 0;
   }

   // Get treeview event handlers registered for updating states
   treeElements.TreeView.SelectionChanged += TreeView_SelectionChanged;
   _updating = false;

   // Selection Filter Mode
   chkSelectAnnotationCategories.Checked = Settings.Default.SelectAnnotationCategories;

   // Tree View elements selection mode
   if (_selection.GetCount() == 0)
   {
    rbFromActiveView.Checked = true;
    rbFromSelection.Enabled = false;
    GetActiveViewElements();
   }

   else
   {
    // A non-empty selection fills the tree with every node checked, and UpdateProps builds the
    // parameter list for it.
    GetSelectedElements();
    UpdateProps();
   }

   treeElements.ExpandNodes();
   // Clear selected node in the treeview
   treeElements.TreeView.SelectedIndex = -1;
   treeElements.TreeView.SelectedNode = null;

   treeElements.TreeView.NodeMouseUp += TreeView_NodeMouseUp;
   treeElements.ButtonCheckAll.Click += ButtonCheckAll_Click;
   treeElements.ButtonCheckNone.Click += ButtonCheckNone_Click;
   treeElements.ButtonInvert.Click += ButtonInvert_Click;
   // The second argument of each entry is passed through unchanged to ValueCompareData, which
   // SelectElements uses through CheckProperties.
   _valueComparer.Add(new ValueCompareData(Locale._T("value equals"), 1));
   _valueComparer.Add(new ValueCompareData(Locale._T("value does not equal"), 2));
   _valueComparer.Add(new ValueCompareData(Locale._T("value is greater than"), 3));
   _valueComparer.Add(new ValueCompareData(Locale._T("value is lower than"), 5));
   _valueComparer.Add(new ValueCompareData(Locale._T("contains"), 7));

   cmbOperator1.DataSource = _valueComparer;
   cmbOperator1.DisplayMember = "CompareName";
   SelectionMethod();
  }

  /// <summary>
  /// In property mode, gathers visible instance and type parameters from every element under
  /// checked leaves and counts those elements in checkedNodes. Type parameters are added once per
  /// element, not once per type, so a type shared by three elements contributes three times and
  /// still matches the count.
  /// </summary>
  private void UpdateProps()
  {
   var groupCount = cmbSelection.Items.Count;
   // If the Active Toggle was user defined, then we need to show the user property pane
   if (cmbSelection.SelectedIndex == groupCount - 1)
   {
    var checkedNodes = 0;
    var commonParameters = new List<CheckedParameterData>();
    var comparisonList = new List<Parameter>();
    var comparisonListType = new List<Parameter>();
    var selectedTypes = new List<ElementTypeData>();

    if (cmbSelection.SelectedIndex == groupCount - 1)
    {
     foreach (DevComponents.AdvTree.Node catNode in treeElements.TreeView.Nodes)
     {
      if (catNode.Checked ||
          catNode.CheckState == CheckState.Indeterminate)
      {
       foreach (DevComponents.AdvTree.Node familyNode in catNode.Nodes)
       {
        foreach (DevComponents.AdvTree.Node typeNode in familyNode.Nodes)
        {
         if (typeNode.BindingIndex >= 0)
         {
          if (typeNode.Checked)
          {
           foreach (var element in _items[typeNode.BindingIndex].Elements)
           {
            if (element.GetObjectType() != null)
            {
             checkedNodes++;
             var parameters =element.GetVisibleParameters();
             foreach (var p in parameters)
              comparisonList.Add(p);
             var parametersType = element.GetObjectType().GetVisibleParameters();
             foreach (var p in parametersType)
              comparisonListType.Add(p);
            }                            
           }
          }
         }
        }
       }
      }
     }

     // A parameter is kept when its name occurs exactly as often as there are elements in the
     // checked leaf nodes, or always when chkShowCommon is unchecked. For example, two checked
     // leaves with one and two elements and a parameter on all three give a count of 3, so it is kept.
     foreach (var grouping in comparisonList.GroupBy(p => p.Definition.Name))
     {
      if (grouping.Count() == checkedNodes ||
          !chkShowCommon.Checked)
      {
       // The first Parameter of each name stands for the whole group; SelectElements later passes
       // it to CheckProperties for every element.
       var checkedParameter = new CheckedParameterData(grouping.ToList()[0], true);
       commonParameters.Add(checkedParameter);
      }
     }

     foreach (var grouping in comparisonListType.GroupBy(p => p.Definition.Name))
     {
      if (grouping.Count() == checkedNodes ||
          !chkShowCommon.Checked)
      {
       var checkedParameter = new CheckedParameterData(grouping.ToList()[0], false);
       commonParameters.Add(checkedParameter);
      }
     }

     // Ordering by descending bool puts instance parameters before type parameters, each
     // alphabetical, and the combo then groups them under the localized "Instance" and "Type"
     // labels.
     commonParameters = commonParameters.OrderByDescending(c => c.InstanceParamter)
      .ThenBy(c => c.ParameterName)
      .ToList();
     cmbName1.SetGroupingDataSource(commonParameters.GroupBy((c => c.ParameterGroup)),
      CheckedParameterData.PARAMETER_NAME,
      typeof(CheckedParameterData));
     cmbName1.DisplayMember = CheckedParameterData.PARAMETER_DESCRIPTION;
    }
   }
  }

  /// <summary>
  /// Rebinds the tree from _elements using the selected grouping; with no grouping entry selected
  /// it returns and leaves the tree unchanged.
  /// </summary>
  private void FillElementTreeView()
  {
   _groupingData = cmbSelection.SelectedItem.Value as SelectionFilterComboData;
   if (_groupingData == null)
   {
    return;
   }

   if (_groupingData.SortType == SortType.SortByDouble)
   {
    _items = _elements.Values.CustomSort<SelectionFilterData, double>(_groupingData.SortColumn,
     _groupingData.SortDirection);
   }

   else
   {
    _items = _elements.Values.CustomSort<SelectionFilterData, string>(_groupingData.SortColumn,
     _groupingData.SortDirection);
   }

   treeElements.TreeView.BeginUpdate();
   treeElements.TreeView.DataSource = _items;
   treeElements.TreeView.DisplayMembers = _groupingData.DisplayMembers;
   treeElements.TreeView.GroupingMembers = _groupingData.GroupingMembers;

   // Checking happens after binding because the nodes only exist once the data source and grouping
   // members are set.
   if (_treeChecked)
   {
    treeElements.TALNENIX_CheckAllNodes();
   }

   treeElements.TreeView.SelectedIndex = -1;
   treeElements.TreeView.SelectedNodes.Clear();

   treeElements.ExpandNodes();
   var count = 0;

   treeElements.TALNENIX_NodeCounter(treeElements.TreeView.Nodes, out count);
   treeElements.TreeView.EndUpdate();
  }

  /// <summary>
  /// Revit's selection is cleared first, so only ids picked from the tree remain selected; the view
  /// refresh makes the new highlights visible.
  /// </summary>
  private void SetSelectionFromTreeView()
  {
   _ss = _selection;
   _ss.ClearSelection();
   _ids = new List<ElementId>();
   SelectElements(treeElements.TreeView.Nodes);
   _selection.Add(_ids,_doc);

   // Trigger a view refresh so that the selection highlites get shown.
   _uiApplication.RefreshViews();
  }

  /// <summary>
  /// Recursive walk: a node with BindingIndex &gt;= 0 is a leaf tied to one _items entry, and any
  /// other node is a group whose children are searched. Unchecked leaves are skipped even when
  /// their parent is checked.
  /// </summary>
  private void SelectElements(DevComponents.AdvTree.NodeCollection nc)
  {
   foreach (DevComponents.AdvTree.Node node in nc)
   {
    if (node.BindingIndex >= 0)
    {
     if (node.Checked)
     {
      foreach (var element in _items[node.BindingIndex].Elements)
      {
       if (cmbSelection.SelectedIndex == cmbSelection.Items.Count - 1)
       {
        // In property mode an element is added only if an operator and a parameter are chosen and
        // CheckProperties accepts it; with no parameter chosen, nothing is selected.
        var vc = cmbOperator1.SelectedItem.Value as ValueCompareData;
        if (vc != null && cmbName1.SelectedItem != null)
        {
         if (cmbName1.SelectedItem.Value is CheckedParameterData cp)
         {
          if (vc.CheckProperties(cp.ParameterObj, element, cmbValue1.Text, _pud,
            cp.InstanceParamter))
          {
            _ids.Add(element.Id);
          }
         }
        }
       }

       else
       {
        _ids.Add(element.Id);
       }
      }
     }
    }

    else
    {
     SelectElements(node.Nodes);
    }
   }
  }

  /// <summary>
  /// Selection-sourced elements skip the HasReferencePlane test. Elements that are not selectable
  /// are dropped. Elements sharing a comparison key merge into one entry, e.g. three instances with
  /// the same key give one leaf holding three elements.
  /// </summary>
  private void AddTreeDataItem(Element element, bool fromSelection)
  {
   if (fromSelection ||
       HasReferencePlane(element) == true)
   {
    var sfd = new SelectionFilterData(_doc, element);
    // If the Element is not selectable, don't add it
    if (sfd.IsSelectable)
    {
     var key = sfd.GetComparisonKey();
     if (_elements.ContainsKey(key) == false)
     {
      _elements.Add(key, sfd);
     }

     else _elements[key].Elements.Add(element);
    }
   }
  }

  /// <summary>
  /// Uses only the family's first symbol, at 128 by 128 to match picPreview; a family with no
  /// symbols leaves the preview empty.
  /// </summary>
  private void GetSelectedPreview(Family family)
  {
   Bitmap b = null;

   foreach (FamilySymbol symbol in family.GetFamilySymbols())
   {
    var sz = new Size(128, 128);
    b = symbol.GetPreviewImage(sz);
    break;
   }

   picPreview.Image = b;
   picPreview.Refresh();
  }

  public bool HasReferencePlane(Element element)
  {
   var doIt = true;

   return doIt;
  }

  /// <summary>
  /// Fills the dictionary created in the constructor and keeps a reference to it in
  /// _selectionElements, which rbFromSelection_Click later restores.
  /// </summary>
  private void GetSelectedElements()
  {
   foreach (var id in _selection.GetElementIds())
   {
    var el = _doc.GetElementFromDocument(id);
    if (el != null)
    {
     AddTreeDataItem(el, true);
    }
   }

   _selectionElements = _elements;
   _treeChecked = true;
   FillElementTreeView();
   treeElements.TALNENIX_CheckAllNodes();
  }

  /// <summary>
  /// Passes rbFromModel.Checked and the annotation flag to FilterModelElements; old nodes are
  /// cleared before the tree is rebound unchecked.
  /// </summary>
  private void GetModelElements()
  {
   foreach (var el in Library.Selection.FilterModelElements(_doc, rbFromModel.Checked,
    chkSelectAnnotationCategories.Checked))
   {
    AddTreeDataItem(el, false);
   }

   treeElements.TreeView.Nodes.Clear();

   _treeChecked = false;
   FillElementTreeView();
  }

  private void AddElementsToList(List<Element> l, BuiltInCategory bc)
  {
   var elementsCollector = new FilteredElementCollector(_doc);
   var elements = elementsCollector.OfCategory(bc).ToElements();
   l.AddRange(elements);
  }

  /// <summary>
  /// Same flow as the model source, but takes every element of the active view with no annotation
  /// filtering.
  /// </summary>
  private void GetActiveViewElements()
  {
   foreach (var el in _doc.ActiveView.Elements())
   {
    AddTreeDataItem(el, false);
   }

   treeElements.TreeView.Nodes.Clear();

   _treeChecked = false;
   FillElementTreeView();
  }

  protected override void Dispose(bool disposing)
  {
   if (disposing &&
       components != null)
   {
    components.Dispose();
   }

   base.Dispose(disposing);
  }

  /// <summary>
  /// Initial state set here: rbFromSelection starts checked, the annotation checkbox disabled and
  /// the properties box hidden. Each Tag holds the text the constructor's localization works from,
  /// and the form's Tag supplies the window title.
  /// </summary>
  private void InitializeComponent()
  {
   this.btnCancel = new System.Windows.Forms.Button();
   this.btnOK = new System.Windows.Forms.Button();
   this.rbFromSelection = new System.Windows.Forms.RadioButton();
   this.rbFromModel = new System.Windows.Forms.RadioButton();
   this.cmbSelection = new Telerik.WinControls.UI.RadDropDownList();
   this.label1 = new System.Windows.Forms.Label();
   this.groupBox1 = new System.Windows.Forms.GroupBox();
   this.chkSelectAnnotationCategories = new System.Windows.Forms.CheckBox();
   this.pictureBox3 = new System.Windows.Forms.PictureBox();
   this.pictureBox2 = new System.Windows.Forms.PictureBox();
   this.pictureBox1 = new System.Windows.Forms.PictureBox();
   this.rbFromActiveView = new System.Windows.Forms.RadioButton();
   this.grpElements = new System.Windows.Forms.GroupBox();
   this.treeElements = new Altavan.Library.Components.TreeViewToolbar();
   this.groupBox3 = new System.Windows.Forms.GroupBox();
   this.picPreview = new System.Windows.Forms.PictureBox();
   this.grpProperties = new System.Windows.Forms.GroupBox();
   this.chkShowCommon = new System.Windows.Forms.CheckBox();
   this.cmbOperator1 = new Telerik.WinControls.UI.RadDropDownList();
   this.cmbValue1 = new Telerik.WinControls.UI.RadDropDownList();
   this.cmbName1 = new Altavan.Library.Components.TelerikGroupedComboBox();
   ((System.ComponentModel.ISupportInitialize)(this.cmbSelection)).BeginInit();
   this.groupBox1.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
   this.grpElements.SuspendLayout();
   this.groupBox3.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
   this.grpProperties.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.cmbOperator1)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.cmbValue1)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.cmbName1)).BeginInit();
   this.SuspendLayout();
   // 
   // btnCancel
   // 
   this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
   this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
   this.btnCancel.Location = new System.Drawing.Point(647, 647);
   this.btnCancel.Name = "btnCancel";
   this.btnCancel.Size = new System.Drawing.Size(75, 23);
   this.btnCancel.TabIndex = 101;
   this.btnCancel.Tag = "Cancel";
   this.btnCancel.Text = "Cancel";
   this.btnCancel.UseVisualStyleBackColor = true;
   this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
   // 
   // btnOK
   // 
   this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
   this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
   this.btnOK.Location = new System.Drawing.Point(566, 647);
   this.btnOK.Name = "btnOK";
   this.btnOK.Size = new System.Drawing.Size(75, 23);
   this.btnOK.TabIndex = 100;
   this.btnOK.Tag = "OK";
   this.btnOK.Text = "OK";
   this.btnOK.UseVisualStyleBackColor = true;
   this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
   // 
   // rbFromSelection
   // 
   this.rbFromSelection.AutoSize = true;
   this.rbFromSelection.Checked = true;
   this.rbFromSelection.Location = new System.Drawing.Point(33, 19);
   this.rbFromSelection.Name = "rbFromSelection";
   this.rbFromSelection.Size = new System.Drawing.Size(95, 17);
   this.rbFromSelection.TabIndex = 2001;
   this.rbFromSelection.TabStop = true;
   this.rbFromSelection.Tag = "From Selection";
   this.rbFromSelection.Text = "From Selection";
   this.rbFromSelection.UseVisualStyleBackColor = true;
   this.rbFromSelection.Click += new System.EventHandler(this.rbFromSelection_Click);
   // 
   // rbFromModel
   // 
   this.rbFromModel.AutoSize = true;
   this.rbFromModel.Location = new System.Drawing.Point(33, 42);
   this.rbFromModel.Name = "rbFromModel";
   this.rbFromModel.Size = new System.Drawing.Size(80, 17);
   this.rbFromModel.TabIndex = 2002;
   this.rbFromModel.TabStop = true;
   this.rbFromModel.Tag = "From Model";
   this.rbFromModel.Text = "From Model";
   this.rbFromModel.UseVisualStyleBackColor = true;
   this.rbFromModel.Click += new System.EventHandler(this.rbFromModel_Click);
   // 
   // cmbSelection
   // 
   this.cmbSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
   this.cmbSelection.DropDownMinSize = new System.Drawing.Size(0, 200);
   this.cmbSelection.DropDownSizingMode = Telerik.WinControls.UI.SizingMode.UpDown;
   this.cmbSelection.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
   this.cmbSelection.Location = new System.Drawing.Point(146, 126);
   this.cmbSelection.Name = "cmbSelection";
   this.cmbSelection.Size = new System.Drawing.Size(410, 20);
   this.cmbSelection.TabIndex = 2003;
   this.cmbSelection.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.cmbSelection_SelectedIndexChanged);
   // 
   // label1
   // 
   this.label1.Location = new System.Drawing.Point(33, 124);
   this.label1.Name = "label1";
   this.label1.Size = new System.Drawing.Size(107, 23);
   this.label1.TabIndex = 15;
   this.label1.Tag = "Grouping order:";
   this.label1.Text = "Grouping order:";
   this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
   // 
   // groupBox1
   // 
   this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
   this.groupBox1.Controls.Add(this.chkSelectAnnotationCategories);
   this.groupBox1.Controls.Add(this.pictureBox3);
   this.groupBox1.Controls.Add(this.cmbSelection);
   this.groupBox1.Controls.Add(this.pictureBox2);
   this.groupBox1.Controls.Add(this.label1);
   this.groupBox1.Controls.Add(this.pictureBox1);
   this.groupBox1.Controls.Add(this.rbFromActiveView);
   this.groupBox1.Controls.Add(this.rbFromSelection);
   this.groupBox1.Controls.Add(this.rbFromModel);
   this.groupBox1.Location = new System.Drawing.Point(12, 12);
   this.groupBox1.Name = "groupBox1";
   this.groupBox1.Size = new System.Drawing.Size(562, 155);
   this.groupBox1.TabIndex = 16;
   this.groupBox1.TabStop = false;
   this.groupBox1.Tag = "Selection and Grouping";
   this.groupBox1.Text = "Selection and Grouping";
   // 
   // chkSelectAnnotationCategories
   // 
   this.chkSelectAnnotationCategories.AutoSize = true;
   this.chkSelectAnnotationCategories.Enabled = false;
   this.chkSelectAnnotationCategories.Location = new System.Drawing.Point(146, 43);
   this.chkSelectAnnotationCategories.Name = "chkSelectAnnotationCategories";
   this.chkSelectAnnotationCategories.Size = new System.Drawing.Size(168, 17);
   this.chkSelectAnnotationCategories.TabIndex = 2007;
   this.chkSelectAnnotationCategories.Tag = "Include Annotation Categories";
   this.chkSelectAnnotationCategories.Text = "Include Annotation Categories";
   this.chkSelectAnnotationCategories.UseVisualStyleBackColor = true;
   this.chkSelectAnnotationCategories.CheckedChanged += new System.EventHandler(this.chkSelectAnnotationCategories_CheckedChanged);
   // 
   // pictureBox3
   // 
   this.pictureBox3.Image = global::Altavan.RevitXT.Properties.Resources.ShowActiveView;
   this.pictureBox3.Location = new System.Drawing.Point(9, 64);
   this.pictureBox3.Name = "pictureBox3";
   this.pictureBox3.Size = new System.Drawing.Size(18, 18);
   this.pictureBox3.TabIndex = 2006;
   this.pictureBox3.TabStop = false;
   // 
   // pictureBox2
   // 
   this.pictureBox2.Image = global::Altavan.RevitXT.Properties.Resources.ShowModel;
   this.pictureBox2.Location = new System.Drawing.Point(9, 41);
   this.pictureBox2.Name = "pictureBox2";
   this.pictureBox2.Size = new System.Drawing.Size(18, 18);
   this.pictureBox2.TabIndex = 2005;
   this.pictureBox2.TabStop = false;
   // 
   // pictureBox1
   // 
   this.pictureBox1.Image = global::Altavan.RevitXT.Properties.Resources.ShowSelection;
   this.pictureBox1.Location = new System.Drawing.Point(9, 18);
   this.pictureBox1.Name = "pictureBox1";
   this.pictureBox1.Size = new System.Drawing.Size(18, 18);
   this.pictureBox1.TabIndex = 2004;
   this.pictureBox1.TabStop = false;
   // 
   // rbFromActiveView
   // 
   this.rbFromActiveView.AutoSize = true;
   this.rbFromActiveView.Location = new System.Drawing.Point(33, 65);
   this.rbFromActiveView.Name = "rbFromActiveView";
   this.rbFromActiveView.Size = new System.Drawing.Size(107, 17);
   this.rbFromActiveView.TabIndex = 2003;
   this.rbFromActiveView.TabStop = true;
   this.rbFromActiveView.Tag = "From Active View";
   this.rbFromActiveView.Text = "From Active View";
   this.rbFromActiveView.UseVisualStyleBackColor = true;
   this.rbFromActiveView.Click += new System.EventHandler(this.rbFromActiveView_Click);
   // 
   // grpElements
   // 
   this.grpElements.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
   this.grpElements.Controls.Add(this.treeElements);
   this.grpElements.Location = new System.Drawing.Point(12, 173);
   this.grpElements.Name = "grpElements";
   this.grpElements.Size = new System.Drawing.Size(710, 468);
   this.grpElements.TabIndex = 17;
   this.grpElements.TabStop = false;
   this.grpElements.Tag = "Select Elements";
   this.grpElements.Text = "Select Elements";
   // 
   // treeElements
   // 
   this.treeElements.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
   this.treeElements.TALNENIX_ExpandOnClick = true;
   this.treeElements.TALNENIX_ShowCheckBox = true;
   this.treeElements.TALNENIX_ShowCheckButtons = true;
   this.treeElements.TALNENIX_ShowCheckSelectedButton = false;
   this.treeElements.TALNENIX_ShowExpandSelected = true;
   this.treeElements.TALNENIX_ShowFilterButton = false;
   this.treeElements.TALNENIX_ShowFilterTextBox = false;
   this.treeElements.Location = new System.Drawing.Point(6, 19);
   this.treeElements.Name = "treeElements";
   this.treeElements.Size = new System.Drawing.Size(696, 443);
   this.treeElements.TabIndex = 2004;
   // 
   // groupBox3
   // 
   this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
   this.groupBox3.Controls.Add(this.picPreview);
   this.groupBox3.Location = new System.Drawing.Point(580, 12);
   this.groupBox3.Name = "groupBox3";
   this.groupBox3.Size = new System.Drawing.Size(142, 155);
   this.groupBox3.TabIndex = 2005;
   this.groupBox3.TabStop = false;
   this.groupBox3.Tag = "Preview";
   this.groupBox3.Text = "grpPreview";
   // 
   // picPreview
   // 
   this.picPreview.Location = new System.Drawing.Point(6, 19);
   this.picPreview.Name = "picPreview";
   this.picPreview.Size = new System.Drawing.Size(128, 128);
   this.picPreview.TabIndex = 2004;
   this.picPreview.TabStop = false;
   // 
   // grpProperties
   // 
   this.grpProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
   this.grpProperties.Controls.Add(this.chkShowCommon);
   this.grpProperties.Controls.Add(this.cmbOperator1);
   this.grpProperties.Controls.Add(this.cmbValue1);
   this.grpProperties.Controls.Add(this.cmbName1);
   this.grpProperties.Location = new System.Drawing.Point(521, 173);
   this.grpProperties.Name = "grpProperties";
   this.grpProperties.Size = new System.Drawing.Size(201, 468);
   this.grpProperties.TabIndex = 2006;
   this.grpProperties.TabStop = false;
   this.grpProperties.Tag = "Properties";
   this.grpProperties.Text = "Properties";
   this.grpProperties.Visible = false;
   // 
   // chkShowCommon
   // 
   this.chkShowCommon.AutoSize = true;
   this.chkShowCommon.Location = new System.Drawing.Point(6, 110);
   this.chkShowCommon.Name = "chkShowCommon";
   this.chkShowCommon.Size = new System.Drawing.Size(147, 17);
   this.chkShowCommon.TabIndex = 3;
   this.chkShowCommon.Tag = "Show Common Parameters";
   this.chkShowCommon.Text = "Show Distinct Parameters";
   this.chkShowCommon.UseVisualStyleBackColor = true;
   this.chkShowCommon.CheckedChanged += new System.EventHandler(this.chkShowDistinct_CheckedChanged);
   // 
   // cmbOperator1
   // 
   this.cmbOperator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
   this.cmbOperator1.DropDownSizingMode = Telerik.WinControls.UI.SizingMode.UpDown;
   this.cmbOperator1.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
   this.cmbOperator1.Location = new System.Drawing.Point(6, 46);
   this.cmbOperator1.Name = "cmbOperator1";
   this.cmbOperator1.RootElement.MinSize = new System.Drawing.Size(0, 0);
   this.cmbOperator1.Size = new System.Drawing.Size(187, 20);
   this.cmbOperator1.TabIndex = 2;
   // 
   // cmbValue1
   // 
   this.cmbValue1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
   this.cmbValue1.DropDownSizingMode = Telerik.WinControls.UI.SizingMode.UpDown;
   this.cmbValue1.Location = new System.Drawing.Point(6, 73);
   this.cmbValue1.Name = "cmbValue1";
   this.cmbValue1.RootElement.MinSize = new System.Drawing.Size(0, 0);
   this.cmbValue1.Size = new System.Drawing.Size(187, 20);
   this.cmbValue1.TabIndex = 1;
   // 
   // cmbName1
   // 
   this.cmbName1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
   this.cmbName1.DropDownSizingMode = Telerik.WinControls.UI.SizingMode.UpDown;
   this.cmbName1.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
   this.cmbName1.Location = new System.Drawing.Point(6, 19);
   this.cmbName1.Name = "cmbName1";
   this.cmbName1.RootElement.MinSize = new System.Drawing.Size(0, 0);
   this.cmbName1.Size = new System.Drawing.Size(187, 18);
   this.cmbName1.TabIndex = 0;
   this.cmbName1.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.cmbName1_SelectedIndexChanged);
   // 
   // SelectionFilterForm
   // 
   this.AcceptButton = this.btnOK;
   this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.CancelButton = this.btnCancel;
   this.ClientSize = new System.Drawing.Size(734, 682);
   this.Controls.Add(this.grpProperties);
   this.Controls.Add(this.groupBox3);
   this.Controls.Add(this.grpElements);
   this.Controls.Add(this.groupBox1);
   this.Controls.Add(this.btnOK);
   this.Controls.Add(this.btnCancel);
   this.MinimizeBox = false;
   this.MinimumSize = new System.Drawing.Size(500, 650);
   this.Name = "SelectionFilterForm";
   this.ShowIcon = false;
   this.ShowInTaskbar = false;
   this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
   this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
   this.Tag = "Selection Filter Form";
   this.Text = "Selection Filter";
   ((System.ComponentModel.ISupportInitialize)(this.cmbSelection)).EndInit();
   this.groupBox1.ResumeLayout(false);
   this.groupBox1.PerformLayout();
   ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
   this.grpElements.ResumeLayout(false);
   this.groupBox3.ResumeLayout(false);
   ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
   this.grpProperties.ResumeLayout(false);
   this.grpProperties.PerformLayout();
   ((System.ComponentModel.ISupportInitialize)(this.cmbOperator1)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.cmbValue1)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.cmbName1)).EndInit();
   this.ResumeLayout(false);

  }

  /// <summary>
  /// One entry in cmbName1: a representative Parameter plus whether it is read from the element or
  /// from its type. The string constants name its properties for binding, with the name as value
  /// member and the description as display member.
  /// </summary>
  [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
  private class CheckedParameterData
  {
   public const string PARAMETER_NAME = "ParameterName";
   public const string PARAMETER_GROUP = "ParameterGroup";
   public const string PARAMETER_DESCRIPTION = "ParameterDescription";
   public Parameter ParameterObj { get; set; }
   public string ParameterName { get; set; }
   public string ParameterGroup { get; set; }
   public bool InstanceParamter { get; set; }
   public int Count { get; set; }

   public string ParameterDescription
   {
    get { return $"{ParameterName} [{GetTypeString()}]"; }
   }

   /// <summary>
   /// The group label is localized here and used as the grouping key when cmbName1 is filled.
   /// </summary>
   public CheckedParameterData(Parameter p, bool instanceParameter)
   {
    ParameterName = p.Definition.Name;
    ParameterObj = p;
    InstanceParamter = instanceParameter;
    if (InstanceParamter)
     ParameterGroup = Locale._T("Instance");
    else
     ParameterGroup = Locale._T("Type");
   }

   private string GetTypeString()
   {
    return string.Empty;
   }
  }
 }
}
