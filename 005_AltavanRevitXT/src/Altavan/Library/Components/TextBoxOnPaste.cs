using System.Windows.Forms;

namespace Altavan.Library.Components
{
    /// <summary>
    /// Pastes text into a one-line text box without the line breaks and the blanks around it that copied values bring.
    /// </summary>
    public class TextBoxOnPaste : NativeWindow
    {
        const int WM_PASTE = 0x0302;
        readonly TextBox _textBox;

        public TextBoxOnPaste(TextBox textBox)
        {
            _textBox = textBox;
            if (textBox.IsHandleCreated) AssignHandle(textBox.Handle);
            textBox.HandleCreated += (s, e) => AssignHandle(_textBox.Handle);
            textBox.HandleDestroyed += (s, e) => ReleaseHandle();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE && Clipboard.ContainsText())
            {
                _textBox.SelectedText = Clipboard.GetText().Replace("\r", "").Replace("\n", "").Trim();
                return;
            }
            base.WndProc(ref m);
        }
    }
}
