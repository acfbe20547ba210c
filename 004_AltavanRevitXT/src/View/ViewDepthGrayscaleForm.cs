using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.RevitXT.View.Controllers;

namespace Altavan.RevitXT.View
{
  using Action = Altavan.RevitXT.View.Controllers.ViewDepthGrayscaleController.ViewDepthGrayscaleEnum;

  /// <summary>
  /// The view depth settings: the number of divisions, the colour the nearest band takes (the farther ones
  /// fade toward white, or the other way round when inverted), what is overridden and the line weights per band.
  /// Override greys the active view's elements by their depth, Reset takes the overrides off; both run in the
  /// command's transaction and keep the settings.
  /// </summary>
  public class ViewDepthGrayscaleForm : Form
  {
    readonly NumericUpDown _divisions = new NumericUpDown { Maximum = 20, Width = 60 };
    readonly Button _color = new Button { Width = 60, FlatStyle = FlatStyle.Flat };
    readonly CheckBox _overrideColor = Check("Override color");
    readonly CheckBox _hatch = Check("Override hatch pattern color");
    readonly CheckBox _transparency = Check("Override transparency in 3D views");
    readonly CheckBox _invert = Check("Invert");
    readonly CheckBox _projection = Check("Override projection line weights");
    readonly CheckBox _cut = Check("Override cut line weights");
    readonly TextBox _weights = new TextBox { Width = 120 };

    internal ViewDepthGrayscaleController Controller { get; private set; }

    public ViewDepthGrayscaleForm(UIApplication uiapp)
    {
      Controller = new ViewDepthGrayscaleController(uiapp);
      var settings = Controller.OverrideSettings;
      if (Controller.DefaultSettings)
      {
        // Greys: black for the nearest band, three bands for the three default line weights.
        settings.Color = Color.Black;
        settings.NumberOfDivisions = 2;
      }

      Text = Locale._T("View Depth Override");
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;

      _divisions.Value = settings.NumberOfDivisions;
      _color.BackColor = settings.Color;
      _color.Click += (s, e) =>
      {
        using (var dialog = new ColorDialog { Color = _color.BackColor })
        {
          if (dialog.ShowDialog(this) == DialogResult.OK) _color.BackColor = dialog.Color;
        }
      };
      _overrideColor.Checked = settings.OverrideColor;
      _hatch.Checked = settings.OverrideHatchPattern;
      _transparency.Checked = settings.Override3DTransparency;
      _invert.Checked = settings.Invert;
      _projection.Checked = settings.ProjectionLineWeight;
      _cut.Checked = settings.CutLineWeight;
      _weights.Text = settings.LineWeights;

      var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
      table.Controls.AddRange(new Control[] { Label("Number of divisions"), _divisions, Label("Color"), _color });
      foreach (var check in new[] { _overrideColor, _hatch, _transparency, _invert, _projection, _cut })
      {
        table.Controls.Add(check);
        table.SetColumnSpan(check, 2);
      }
      table.Controls.AddRange(new Control[] { Label("Line weights (near;...;far)"), _weights });

      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
      var close = new Button { Text = Locale._T("Close"), DialogResult = DialogResult.OK };
      var reset = new Button { Text = Locale._T("Reset") };
      var apply = new Button { Text = Locale._T("Override") };
      reset.Click += (s, e) => Run(Action.Reset);
      apply.Click += (s, e) => Run(Action.Override);
      buttons.Controls.AddRange(new Control[] { close, reset, apply });
      Controls.Add(table);
      Controls.Add(buttons);
      AcceptButton = apply;
      CancelButton = close;
    }

    static CheckBox Check(string text) => new CheckBox { Text = Locale._T(text), AutoSize = true };

    static Label Label(string text) => new Label { Text = Locale._T(text), AutoSize = true, Anchor = AnchorStyles.Left };

    internal void Run(Action action)
    {
      var settings = Controller.OverrideSettings;
      settings.NumberOfDivisions = (int)_divisions.Value;
      settings.Color = _color.BackColor;
      settings.OverrideColor = _overrideColor.Checked;
      settings.OverrideHatchPattern = _hatch.Checked;
      settings.Override3DTransparency = _transparency.Checked;
      settings.Invert = _invert.Checked;
      settings.ProjectionLineWeight = _projection.Checked;
      settings.CutLineWeight = _cut.Checked;
      settings.LineWeights = _weights.Text;
      Controller.Action = action;
      Controller.Execute();
      Controller.SaveSettings();
    }
  }
}
