using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Extensions.Windows.Forms;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// The sheets of the project by number, their number, name and scale open to editing, and below them the
  /// views and schedules placed on the chosen sheet with the top-left corner of each. OK writes the sheets
  /// back (in the transaction that the command keeps open).
  /// </summary>
  public class SheetManagerForm : Form
  {
    readonly ProjectUnitData _pud;
    readonly BindingList<ViewSheetData> _data;
    readonly DataGridView _sheets = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
    readonly DataGridView _viewports = new DataGridView { Dock = DockStyle.Bottom, Height = 130, ReadOnly = true, AllowUserToAddRows = false };

    public SheetManagerForm(UIApplication uiapp)
    {
      var doc = uiapp.ActiveUIDocument.Document;
      _pud = new ProjectUnitData(doc.MyUnits(), uiapp);
      var viewports = doc.GetFromModel(BuiltInCategory.OST_Viewports);
      var schedules = new FilteredElementCollector(doc).OfClass(typeof(ScheduleSheetInstance)).ToElements().ToList();
      _data = new BindingList<ViewSheetData>(new FilteredElementCollector(doc).OfClass(typeof(ViewSheet)).Cast<ViewSheet>().Where(s => !s.IsTemplate)
        .Select(s => new ViewSheetData(uiapp, s, _pud, viewports, schedules)).OrderBy(d => d.SheetNumber).ToList());

      var body = new Panel { Dock = DockStyle.Fill };
      body.Controls.Add(_sheets);
      body.Controls.Add(_viewports);
      Text = Locale._T("Sheet Manager");
      var table = this.LayOutDialog((s, e) => Ok());
      table.AutoSize = AutoSize = false;
      table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
      table.Controls.Add(body, 0, 0);
      table.SetColumnSpan(body, 2);
      FormBorderStyle = FormBorderStyle.Sizable;
      ClientSize = new Size(640, 420);
      _sheets.DataSource = _data;
      FormClosed += (s, e) => _pud.Cleanup();
    }

    /// <summary>
    /// The grid has its columns once it is shown: those of views stay hidden, the sheet's come first.
    /// </summary>
    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);
      foreach (var name in new[] { ViewSheetData.VIEW_TYPE_PROPERTY, ViewSheetData.VIEW_NAME_PROPERTY, ViewSheetData.VIEW_TITLE_PROPERTY })
        Column(name).Visible = false;
      var order = new[] { ViewSheetData.SHEET_NUMBER_PROPERTY, ViewSheetData.SHEET_NAME_PROPERTY, ViewSheetData.SHEET_SCALE_PROPERTY, ViewSheetData.DISCIPLINE_PROPERTY };
      for (int i = order.Length - 1; i >= 0; i--) Column(order[i]).DisplayIndex = i;
      _sheets.SelectionChanged += (s, a) => ShowViewports();
      ShowViewports();
    }

    DataGridViewColumn Column(string property) => _sheets.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == property);

    void ShowViewports() => _viewports.DataSource = (_sheets.CurrentRow?.DataBoundItem as ViewSheetData ?? _data.FirstOrDefault())?.ViewPorts;

    void Ok()
    {
      _sheets.EndEdit();
      foreach (var sheet in _data) sheet.SaveData();
      DialogResult = DialogResult.OK;
    }
  }
}
