using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// The categories of the active view (those it shows and those hidden in it), or of the selected
  /// elements, each with a check box that shows or hides the category in the active view. The changes are
  /// made in the transaction that the command keeps open while the window is shown.
  /// </summary>
  public class CategoryToggleForm : Form
  {
    readonly UIDocument _uidoc;
    readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
    bool _loading;

    /// <summary>
    /// Whether the window is open: a command opens no second one.
    /// </summary>
    public static bool IsShown { get; private set; }

    public CategoryToggleForm(UIApplication uiapp, bool viewCategories)
    {
      _uidoc = uiapp.ActiveUIDocument;
      Text = Locale._T(viewCategories ? "Categories in the active view" : "Categories of the selected elements");
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      ClientSize = new Size(300, 400);
      var close = new Button { Text = Locale._T("Close"), Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
      Controls.Add(_list);
      Controls.Add(close);
      AcceptButton = CancelButton = close;

      var doc = _uidoc.Document;
      var view = doc.ActiveView;
      IEnumerable<Element> elements = viewCategories
        ? new FilteredElementCollector(doc, view.Id)
        : _uidoc.Selection.GetElementIds().Select(doc.GetElement);
      var categories = elements.Where(e => e?.Category != null).Select(e => e.Category);
      if (viewCategories)
        categories = categories.Concat(doc.Settings.Categories.Cast<Category>().Where(c => view.GetCategoryHidden(c.Id)));

      _list.DisplayMember = "CategoryNameProperty";
      _loading = true;
      foreach (var category in categories.GroupBy(c => c.Id.IntegerValue).Select(g => g.First()).OrderBy(c => c.Name))
        _list.Items.Add(new CategoryData2(category), !view.GetCategoryHidden(category.Id));
      _loading = false;
      _list.ItemCheck += List_ItemCheck;
    }

    void List_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      if (_loading) return;
      _uidoc.Document.ActiveView.ToggleCategory(_uidoc, (CategoryData2)_list.Items[e.Index], e.NewValue == CheckState.Checked);
    }

    protected override void OnLoad(System.EventArgs e)
    {
      IsShown = true;
      base.OnLoad(e);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      IsShown = false;
      base.OnFormClosed(e);
    }
  }
}
