using System.Windows.Forms;

namespace Altavan.Library.Components
{
    /// <summary>
    /// Pastes into a one-line text box only the first line of the clipboard text, trimmed (a value copied from a
    /// table or a document brings its line break and spaces along).
    /// </summary>
    public class TextBoxOnPaste
    {
        public TextBoxOnPaste(TextBoxBase textBox)
        {
            textBox.KeyDown += (s, e) =>
            {
                if (textBox.Multiline || !Clipboard.ContainsText()
                    || !((e.Control && e.KeyCode == Keys.V) || (e.Shift && e.KeyCode == Keys.Insert))) return;
                e.SuppressKeyPress = true;
                textBox.SelectedText = Clipboard.GetText().Split('\r', '\n')[0].Trim();
            };
        }
    }
}
