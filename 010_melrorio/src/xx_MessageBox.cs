using System;
using System.Drawing;
using System.Windows.Forms;

namespace melrorio
{
    public enum xx_MessageBoxButton
    {
        None,
        OK,
        Cancel,
        Yes,
        YesToAll,
        No,
        NoToAll
    }

    public enum xx_MessageBoxIcon
    {
        None,
        Information,
        Question,
        Warning,
        Error
    }

    /// <summary>
    /// A message box with any set of buttons; Show returns the button clicked, or None when the
    /// box is closed without one.
    /// </summary>
    public static class xx_MessageBox
    {
        public static xx_MessageBoxButton Show(string text, string caption, xx_MessageBoxIcon icon)
        {
            return Show(text, caption, new xx_MessageBoxButton[] { xx_MessageBoxButton.OK }, icon);
        }

        public static xx_MessageBoxButton Show(string text, string caption, xx_MessageBoxButton[] buttons, xx_MessageBoxIcon icon)
        {
            xx_MessageBoxButton result = xx_MessageBoxButton.None;
            using (Form form = new Form())
            {
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                TableLayoutPanel layout = new TableLayoutPanel();
                layout.AutoSize = true;
                layout.ColumnCount = 2;
                layout.Padding = new Padding(10);

                PictureBox picture = new PictureBox();
                picture.Image = GetIcon(icon);
                picture.SizeMode = PictureBoxSizeMode.AutoSize;
                layout.Controls.Add(picture, 0, 0);

                Label label = new Label();
                label.Text = text;
                label.AutoSize = true;
                label.MaximumSize = new Size(500, 0);
                label.Margin = new Padding(10);
                layout.Controls.Add(label, 1, 0);

                FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
                buttonPanel.AutoSize = true;
                buttonPanel.Anchor = AnchorStyles.Right;
                foreach (xx_MessageBoxButton value in buttons)
                {
                    Button button = new Button();
                    button.Text = value.ToString();
                    button.Tag = value;
                    button.Click += delegate(object sender, EventArgs e)
                    {
                        result = (xx_MessageBoxButton)((Button)sender).Tag;
                        form.Close();
                    };
                    buttonPanel.Controls.Add(button);
                }
                layout.Controls.Add(buttonPanel, 1, 1);
                form.Controls.Add(layout);

                form.ShowDialog();
            }
            return result;
        }

        private static Image GetIcon(xx_MessageBoxIcon icon)
        {
            switch (icon)
            {
                case xx_MessageBoxIcon.Information: return SystemIcons.Information.ToBitmap();
                case xx_MessageBoxIcon.Question: return SystemIcons.Question.ToBitmap();
                case xx_MessageBoxIcon.Warning: return SystemIcons.Warning.ToBitmap();
                case xx_MessageBoxIcon.Error: return SystemIcons.Error.ToBitmap();
            }
            return null;
        }
    }
}
