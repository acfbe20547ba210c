using System;
using System.Windows.Forms;

namespace Altavan.Library.Extensions.Windows.Forms
{
    /// <summary>
    /// The layout of the small settings dialogs built in code: a table of labelled rows above OK and Cancel.
    /// </summary>
    public static class FormExtensions
    {
        /// <summary>
        /// Makes the form a fixed dialog and returns the table for its rows. OK calls the handler, which
        /// closes the dialog (DialogResult OK) once the values are right; Cancel and Escape close it.
        /// </summary>
        public static TableLayoutPanel LayOutDialog(this Form form, EventHandler ok)
        {
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = form.MaximizeBox = false;
            form.ShowInTaskbar = false;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true, Padding = new Padding(8) };
            var cancel = new Button { Text = Locale._T("Cancel"), DialogResult = DialogResult.Cancel };
            var okButton = new Button { Text = Locale._T("OK") };
            okButton.Click += ok;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(okButton);
            form.Controls.Add(table);
            form.Controls.Add(buttons);
            form.AcceptButton = okButton;
            form.CancelButton = cancel;
            return table;
        }

        /// <summary>
        /// Adds a row: the label (none for a check box, which has its own text) and the control.
        /// </summary>
        public static T AddRow<T>(this TableLayoutPanel table, string label, T control) where T : Control
        {
            if (label != null)
            {
                table.Controls.Add(new Label { Text = Locale._T(label), AutoSize = true, Anchor = AnchorStyles.Left }, 0, table.RowCount);
            }

            control.Width = 180;
            table.Controls.Add(control, 1, table.RowCount++);
            return control;
        }
    }
}
