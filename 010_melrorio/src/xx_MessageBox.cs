using System.Windows.Forms;

namespace melrorio
{
    public enum xx_MessageBoxIcon
    {
        Error = MessageBoxIcon.Error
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
    }
}
