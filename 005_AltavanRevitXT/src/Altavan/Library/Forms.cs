using System.Drawing;
using System.Windows.Forms;

namespace Altavan.Library.Forms
{
    /// <summary>
    /// A small window telling the user to wait while the add-in works; one at a time.
    /// </summary>
    public static class WaitingDialog
    {
        static Form _dialog;

        /// <summary>
        /// Shows the title and a one-line text, centred on the screen point.
        /// </summary>
        public static void ShowOneLiner(string title, string text, int centerX, int centerY)
        {
            CloseDialog();
            _dialog = new Form
            {
                Text = title, FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false, TopMost = true,
                StartPosition = FormStartPosition.Manual, ClientSize = new Size(300, 40), ControlBox = false,
            };
            _dialog.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            _dialog.Location = new Point(centerX - _dialog.Width / 2, centerY - _dialog.Height / 2);
            _dialog.Show();
            _dialog.Refresh();
        }

        public static void CloseDialog()
        {
            if (_dialog != null && !_dialog.IsDisposed) _dialog.Close();
            _dialog = null;
        }
    }

    /// <summary>
    /// A question asking for one line of text.
    /// </summary>
    public static class BetterInputBox
    {
        /// <summary>
        /// OK with the text in value when the user accepts, Cancel otherwise (value unchanged).
        /// </summary>
        public static DialogResult ShowDialog(string title, string caption, string description, string okText, string cancelText, Image icon, ref string value)
        {
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(360, 130) })
            {
                var box = new TextBox { Text = value, Left = 60, Top = 62, Width = 288 };
                var ok = new Button { Text = okText, DialogResult = DialogResult.OK, Left = 192, Top = 94, Width = 75 };
                var cancel = new Button { Text = cancelText, DialogResult = DialogResult.Cancel, Left = 273, Top = 94, Width = 75 };
                form.Controls.AddRange(new Control[]
                {
                    new PictureBox { Image = icon, Left = 12, Top = 12, Size = new Size(36, 36), SizeMode = PictureBoxSizeMode.Zoom },
                    new Label { Text = caption, Left = 60, Top = 12, Width = 288, Font = new Font(form.Font, FontStyle.Bold) },
                    new Label { Text = description, Left = 60, Top = 34, Width = 288, Height = 24 },
                    box, ok, cancel,
                });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                var result = form.ShowDialog();
                if (result == DialogResult.OK) value = box.Text;
                return result;
            }
        }
    }

    /// <summary>
    /// A message with a named button.
    /// </summary>
    public static class BetterMessageBox
    {
        public static DialogResult ShowWarning(string title, string message, string buttonText)
        {
            TalnenixLog.LogWarn(message);
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(360, 110) })
            {
                var button = new Button { Text = buttonText, DialogResult = DialogResult.OK, Left = 273, Top = 76, Width = 75 };
                form.Controls.AddRange(new Control[]
                {
                    new PictureBox { Image = SystemIcons.Warning.ToBitmap(), Left = 12, Top = 12, Size = new Size(32, 32) },
                    new Label { Text = message, Left = 56, Top = 12, Width = 292, Height = 56 },
                    button,
                });
                form.AcceptButton = form.CancelButton = button;
                return form.ShowDialog();
            }
        }
    }
}
