using System;
using System.Linq;
using System.Windows.Forms;
using Altavan.Library;
using Altavan.RevitXT.Family.Controllers;
using Altavan.RevitXT.Family.Models;
using Altavan.RevitXT.Library.Data;

namespace Altavan.RevitXT.Family
{
  /// <summary>
  /// The object style cleanup: the categories (narrowed by the filter text), and the editable
  /// subcategories of those checked; Delete removes the checked subcategories. The deletions are made
  /// in the transaction that the command keeps open while the window is shown.
  /// </summary>
  class OStCleanupForm : Form
  {
    readonly TextBox _filter = new TextBox { Dock = DockStyle.Top };
    readonly CheckedListBox _categories = new CheckedListBox { Dock = DockStyle.Left, Width = 260, CheckOnClick = true, IntegralHeight = false, DisplayMember = "CategoryNameProperty" };
    readonly CheckedListBox _subcategories = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false, DisplayMember = "Description" };
    OStCleanupController _controller;
    bool _loading;

    public OStCleanupForm()
    {
      Text = Locale._T("Object Styles Cleanup");
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      ClientSize = new System.Drawing.Size(620, 460);
      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
      var close = new Button { Text = Locale._T("Close"), DialogResult = DialogResult.OK };
      var delete = new Button { Text = Locale._T("Delete") };
      buttons.Controls.AddRange(new Control[] { close, delete });
      Controls.Add(_subcategories);
      Controls.Add(_categories);
      Controls.Add(_filter);
      Controls.Add(buttons);
      AcceptButton = CancelButton = close;
      delete.Click += Delete_Click;
      _filter.TextChanged += (s, e) => FillCategories();
      _categories.ItemCheck += (s, e) => { if (!_loading) FillSubcategories(e.Index, e.NewValue == CheckState.Checked); };
    }

    public OStCleanupController Controller
    {
      get { return _controller; }
      set { _controller = value; FillCategories(); }
    }

    void FillCategories()
    {
      var checkedOnes = _categories.CheckedItems.Cast<CategoryData2>().ToList();
      _controller.FilterData(_filter.Text);
      _loading = true;
      _categories.Items.Clear();
      foreach (var cd in _controller.FilteredElements)
        _categories.Items.Add(cd, checkedOnes.Contains(cd));
      _loading = false;
      FillSubcategories();
    }

    /// <summary>
    /// The subcategories of the checked categories, by name; while a check changes (ItemCheck comes
    /// before it), that category counts as its new state says.
    /// </summary>
    void FillSubcategories(int changing = -1, bool isChecked = false)
    {
      _controller.ClearSubcategories();
      for (int i = 0; i < _categories.Items.Count; i++)
        if (i == changing ? isChecked : _categories.GetItemChecked(i))
          _controller.AddSubcategories((CategoryData2)_categories.Items[i]);
      _controller.SortSubcategories();
      _subcategories.Items.Clear();
      foreach (var m in _controller.Subcategories)
        _subcategories.Items.Add(m);
    }

    void Delete_Click(object sender, EventArgs e)
    {
      foreach (OStCleanupModel m in _subcategories.CheckedItems)
        _controller.DeleteSubcategory(m);
      FillSubcategories();
    }
  }
}
