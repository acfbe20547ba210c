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

        public static DialogResult ShowError(string title, string message)
        {
            TalnenixLog.LogError(message);
            return MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// A message closed with its one button.
        /// </summary>
        public static DialogResult ShowClose(string title, string message)
        {
            TalnenixLog.LogWarn(message);
            return MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// A question: OK for yes, No for no.
        /// </summary>
        public static DialogResult ShowYesNo(string title, string message) =>
            MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? DialogResult.OK : DialogResult.No;

        public static DialogResult ShowYesNoCancel(string title, string message) => MessageBox.Show(message, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

        /// <summary>
        /// A note in the screen's corner that closes by itself after the given milliseconds.
        /// </summary>
        public static void ShowInfoToast(IWin32Window owner, string message, int milliseconds)
        {
            TalnenixLog.LogInfo(message);
            new Telerik.WinControls.UI.RadDesktopAlert { CaptionText = (owner as Form)?.Text, ContentText = message, AutoCloseDelay = System.Math.Max(1, milliseconds / 1000) }.Show();
        }
    }
}
