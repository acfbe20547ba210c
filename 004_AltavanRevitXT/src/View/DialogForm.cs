using System.Drawing;
using System.Windows.Forms;
using Altavan.Library;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Components;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// The plain layout of the view dialogs: label and field rows above OK and Cancel.
  /// </summary>
  static class DialogForm
  {
    /// <summary>
    /// A length field showing the value (feet) in the project's units.
    /// </summary>
    internal static UnitTextBoxX Length(ProjectUnitData pud, double value)
    {
      var box = new UnitTextBoxX { Dock = DockStyle.Fill, TextAlign = HorizontalAlignment.Right };
      box.SetText(pud, value);
      return box;
    }

    internal static Label Caption(string text) => new Label { Text = Locale._T(text), Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight };

    /// <summary>
    /// Lays the controls out two to a row; OK runs ok (which sets DialogResult to close the form).
    /// </summary>
    internal static void Build(Form form, string title, System.Action ok, params Control[] fields)
    {
      var grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
      grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
      grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
      grid.Controls.AddRange(fields);
      Frame(form, title, ok, grid);
      form.ClientSize = new Size(320, 60 + 30 * ((fields.Length + 1) / 2));
    }

    /// <summary>
    /// The dialog's title and frame, the body filling it, and OK (running ok) and Cancel below.
    /// </summary>
    internal static void Frame(Form form, string title, System.Action ok, Control body)
    {
      form.Text = Locale._T(title);
      form.FormBorderStyle = FormBorderStyle.FixedDialog;
      form.StartPosition = FormStartPosition.CenterParent;
      form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
      var okButton = new Button { Text = Locale._T("OK") };
      var cancel = new Button { Text = Locale._T("Cancel"), DialogResult = DialogResult.Cancel };
      okButton.Click += (s, e) => ok();
      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
      buttons.Controls.Add(cancel);
      buttons.Controls.Add(okButton);
      form.Controls.Add(body);
      form.Controls.Add(buttons);
      form.AcceptButton = okButton;
      form.CancelButton = cancel;
    }
  }
}
