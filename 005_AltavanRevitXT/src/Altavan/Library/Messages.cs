using System.Windows.Forms;

namespace Altavan.Library
{
    /// <summary>
    /// Message boxes of the add-in. The texts are logged as well.
    /// </summary>
    public static class Messages
    {
        public static DialogResult ShowWarning(string message)
        {
            TalnenixLog.LogWarn(message);
            return MessageBox.Show(message, Locale._T("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowInfo(string title, string message)
        {
            TalnenixLog.LogInfo(message);
            return MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
