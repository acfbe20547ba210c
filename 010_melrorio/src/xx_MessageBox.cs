using System.Windows.Forms;

namespace melrorio
{
    public enum xx_MessageBoxButton
    {
        None,
        Yes,
        YesToAll,
        No
    }

    public enum xx_MessageBoxIcon
    {
        Error = MessageBoxIcon.Error,
        Question = MessageBoxIcon.Question
    }

    public static class xx_MessageBox
    {
        /// <summary>
        /// A message box with an OK button.
        /// </summary>
        public static void Show(string text, string caption, xx_MessageBoxIcon icon)
        {
            MessageBox.Show(text, caption, MessageBoxButtons.OK, (MessageBoxIcon)icon);
        }

        /// <summary>
        /// A message box with these buttons; returns the button clicked, or None when the box is
        /// closed without one.
        /// </summary>
        public static xx_MessageBoxButton Show(string text, string caption, xx_MessageBoxButton[] buttons, xx_MessageBoxIcon icon)
        {
            xx_MessageBoxButton result = xx_MessageBoxButton.None;
            using (Form form = new Form { Text = caption, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, FormBorderStyle = FormBorderStyle.FixedDialog })
            {
                FlowLayoutPanel panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown };
                panel.Controls.Add(new Label { Text = text, AutoSize = true });
                foreach (xx_MessageBoxButton value in buttons)
                {
                    Button button = new Button { Text = value.ToString() };
                    button.Click += delegate { result = value; form.Close(); };
                    panel.Controls.Add(button);
                }
                form.Controls.Add(panel);
                form.ShowDialog();
            }
            return result;
        }
    }
}
