using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.RevitXT.View.Controllers;
using Altavan.RevitXT.View.Models;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// The room views to make for the chosen rooms: copies of the active view cropped to each room (with the
  /// plan offset around it) and the elevations of each room (of the chosen elevation type), each kind with the
  /// parameters its names are made of. OK makes the views in the command's transaction and keeps the settings.
  /// </summary>
  public class RoomViewsForm : Form
  {
    readonly UIApplication _uiapp;
    readonly List<Element> _rooms;
    readonly CheckBox _plans = new CheckBox { Text = Locale._T("Views of the active view, cropped to each room"), AutoSize = true };
    readonly TextBox _offset = new TextBox { Width = 100 };
    readonly CheckedListBox _planNames = new CheckedListBox { CheckOnClick = true, IntegralHeight = false, Size = new Size(200, 140) };
    readonly CheckBox _elevations = new CheckBox { Text = Locale._T("Elevations of each room"), AutoSize = true };
    readonly ComboBox _elevationType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200, DisplayMember = "Name" };
    readonly CheckedListBox _elevationNames = new CheckedListBox { CheckOnClick = true, IntegralHeight = false, Size = new Size(200, 140) };

    internal RoomViewsController Controller { get; set; }

    public RoomViewsForm(UIApplication uiapp, List<Element> elements)
    {
      _uiapp = uiapp;
      _rooms = elements;
      Text = Locale._T("Room Views") + " (" + elements.Count + ")";
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;

      var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
      table.Controls.Add(_plans);
      table.SetColumnSpan(_plans, 2);
      table.Controls.AddRange(new Control[] { Label("Plan offset"), _offset, Label("Plan view name"), _planNames, _elevations });
      table.SetColumnSpan(_elevations, 2);
      table.Controls.AddRange(new Control[] { Label("Elevation type"), _elevationType, Label("Elevation name"), _elevationNames });

      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
      var cancel = new Button { Text = Locale._T("Cancel"), DialogResult = DialogResult.Cancel };
      var ok = new Button { Text = Locale._T("OK") };
      ok.Click += (s, e) => Ok();
      buttons.Controls.AddRange(new Control[] { cancel, ok });
      Controls.Add(table);
      Controls.Add(buttons);
      AcceptButton = ok;
      CancelButton = cancel;
    }

    static Label Label(string text) => new Label { Text = Locale._T(text), AutoSize = true, Anchor = AnchorStyles.Left };

    protected override void OnLoad(System.EventArgs e)
    {
      Controller = Controller ?? new RoomViewsController(_uiapp, _rooms);
      var settings = Controller.Settings;
      _plans.Checked = settings.ActiveViewRoomViews;
      _offset.Text = Controller.Pud.GetProjectLength(settings.PlanOffset);
      _elevations.Checked = settings.ElevationRoomViews;
      _elevationType.Items.AddRange(Controller.ElevationTypes.ToArray());
      _elevationType.SelectedItem = Controller.ElevationTypes.FirstOrDefault(t => t.Id.IntegerValue == settings.SelectedElevationTypeId) ?? Controller.ElevationTypes.FirstOrDefault();
      Fill(_planNames, settings.PlanSelectedParameters);
      Fill(_elevationNames, settings.ElevationSelectedParameters);
      base.OnLoad(e);
    }

    /// <summary>
    /// The parameters a name can be made of, the chosen ones (in their order) first and checked.
    /// </summary>
    void Fill(CheckedListBox list, List<ParameterModel> chosen)
    {
      list.DisplayMember = "ParameterName";
      var ids = chosen.Select(p => p.Id).ToList();
      foreach (var p in Controller.Parameters.OrderBy(p => ids.Contains(p.Id) ? ids.IndexOf(p.Id) : ids.Count))
      {
        list.Items.Add(p.Clone(), ids.Contains(p.Id));
      }
    }

    void Ok()
    {
      var settings = Controller.Settings;
      settings.ActiveViewRoomViews = _plans.Checked;
      settings.PlanOffset = Controller.Pud.GetProjectLength(_offset.Text);
      settings.PlanSelectedParameters = _planNames.CheckedItems.Cast<ParameterModel>().ToList();
      settings.ElevationRoomViews = _elevations.Checked;
      settings.SelectedElevationTypeId = (_elevationType.SelectedItem as ViewFamilyType)?.Id.IntegerValue ?? -1;
      settings.ElevationSelectedParameters = _elevationNames.CheckedItems.Cast<ParameterModel>().ToList();
      Controller.Execute();
      Controller.SaveSettings();
      DialogResult = DialogResult.OK;
    }
  }
}
