using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.RevitXT.View.Controllers;
using Altavan.RevitXT.View.Models;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// Assembly sheets: the model's assemblies to make a sheet for, the sheet layout (its title block, whether the
  /// assembly's old views go, its viewports: name, direction and centre, from the chosen corner), the corner the
  /// views are aligned to and the offsets from it. Create makes the views and a sheet per checked assembly in
  /// the command's transaction and keeps the settings.
  /// </summary>
  public class AssemblyViewCreateForm : Form
  {
    readonly CheckedListBox _assemblies = new CheckedListBox { CheckOnClick = true, IntegralHeight = false, Size = new Size(260, 150), DisplayMember = "AssemblyName" };
    readonly ComboBox _definitions = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
    readonly ComboBox _titleBlocks = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
    readonly CheckBox _deleteExisting = new CheckBox { Text = Locale._T("Delete the assembly's existing views"), AutoSize = true };
    readonly ListBox _viewports = new ListBox { IntegralHeight = false, Size = new Size(260, 110) };
    readonly ComboBox _direction = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260, DisplayMember = "OrientationName" };
    readonly PropertyGrid _viewport = new PropertyGrid { Size = new Size(260, 150), HelpVisible = false, ToolbarVisible = false };
    readonly ComboBox _alignment = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
    readonly TextBox _horizontal = new TextBox { Width = 100 };
    readonly TextBox _vertical = new TextBox { Width = 100 };

    internal AssemblyViewCreateController Controller { get; private set; }

    AssemblySheetModel Definition => _definitions.SelectedItem as AssemblySheetModel;

    AssemblyViewportModel Viewport => _viewports.SelectedItem as AssemblyViewportModel;

    public AssemblyViewCreateForm(UIApplication uiapp)
    {
      Controller = new AssemblyViewCreateController(uiapp);
      if (Controller.Definitions.Count == 0 && Controller.Titleblocks.Count > 0)
      {
        Controller.CreateNewSheetDefinition();
      }

      Text = Locale._T("Assembly Views");
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;

      var ui = Controller.UiModel;
      _assemblies.Items.AddRange(Controller.Assemblies.ToArray());
      _titleBlocks.Items.AddRange(Controller.Titleblocks.ToArray());
      _direction.Items.AddRange(Controller.Orientation1.ToArray());
      _alignment.Items.AddRange(Controller.Alignments.ToArray());
      _alignment.SelectedIndex = ui.Alignment >= 0 && ui.Alignment < Controller.Alignments.Count ? ui.Alignment : 0;
      _horizontal.Text = Controller.Pud.GetProjectLength(ui.HorizontalOffset);
      _vertical.Text = Controller.Pud.GetProjectLength(ui.VerticalOffset);
      _definitions.SelectedIndexChanged += (s, e) => ShowDefinition();
      _titleBlocks.SelectedIndexChanged += (s, e) => Definition.TitleBlockSymbol = _titleBlocks.SelectedItem as FamilySymbolModel;
      _deleteExisting.CheckedChanged += (s, e) => Definition.DeleteExisting = _deleteExisting.Checked;
      _viewports.SelectedIndexChanged += (s, e) => { _viewport.SelectedObject = Viewport; _direction.SelectedItem = Viewport?.ViewDirection; };
      _direction.SelectionChangeCommitted += (s, e) => Viewport.ViewDirection = _direction.SelectedItem as AssemblyViewDirectionModel;
      _definitions.Items.AddRange(Controller.Definitions.ToArray());
      if (_definitions.Items.Count > 0)
      {
        _definitions.SelectedIndex = 0;
        _titleBlocks.SelectedItem = Controller.Titleblocks.FirstOrDefault(t => t.Name == ui.TitleBlock) ?? Definition.TitleBlockSymbol;
      }

      var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
      table.Controls.AddRange(new Control[]
      {
        Label("Assemblies"), _assemblies, Label("Sheet"), _definitions, Label("Title block"), _titleBlocks, new Label(), _deleteExisting,
        Label("Viewports"), _viewports, Label("Direction"), _direction, new Label(), _viewport,
        Label("Alignment"), _alignment, Label("Horizontal offset"), _horizontal, Label("Vertical offset"), _vertical,
      });

      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
      var cancel = new Button { Text = Locale._T("Cancel"), DialogResult = DialogResult.Cancel };
      var create = new Button { Text = Locale._T("Create") };
      create.Click += (s, e) => Create();
      buttons.Controls.AddRange(new Control[] { cancel, create });
      Controls.Add(table);
      Controls.Add(buttons);
      AcceptButton = create;
      CancelButton = cancel;
    }

    static Label Label(string text) => new Label { Text = Locale._T(text), AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top };

    void ShowDefinition()
    {
      _deleteExisting.Checked = Definition.DeleteExisting;
      _viewports.Items.Clear();
      _viewports.Items.AddRange(Definition.Viewports.ToArray());
      _viewports.SelectedIndex = _viewports.Items.Count > 0 ? 0 : -1;
    }

    /// <summary>
    /// Makes the views and the sheet of each checked assembly with the chosen layout.
    /// </summary>
    internal void Create()
    {
      var ui = Controller.UiModel;
      ui.Alignment = _alignment.SelectedIndex;
      ui.HorizontalOffset = Controller.Pud.GetProjectLength(_horizontal.Text);
      ui.VerticalOffset = Controller.Pud.GetProjectLength(_vertical.Text);
      ui.TitleBlock = (_titleBlocks.SelectedItem as FamilySymbolModel)?.Name;
      foreach (int i in _assemblies.CheckedIndices)
      {
        Controller.ExecuteCreateAssemblyView(i, _definitions.SelectedIndex);
      }
      Controller.SaveSettings();
      DialogResult = DialogResult.OK;
    }
  }
}
