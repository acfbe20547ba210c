using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Altavan.Library.Components
{
    /// <summary>
    /// A text box that offers the Values beginning with the word being typed (words end at spaces
    /// and commas) in a list below it; Enter or Tab takes the chosen one, Escape closes the list.
    /// </summary>
    public class AutoCompleteTextBox : TextBox
    {
        private readonly ListBox _list = new ListBox { Visible = false, IntegralHeight = false, Height = 120 };

        public AutoCompleteTextBox()
        {
            _list.Click += (s, e) => Accept();
        }

        public string[] Values { get; set; } = new string[0];

        private int WordStart => Text.Substring(0, SelectionStart).LastIndexOfAny(new[] { ' ', ',' }) + 1;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            var word = Text.Substring(WordStart, SelectionStart - WordStart);
            var matches = word.Length == 0 ? new string[0] : Values.Where(v => v.StartsWith(word, StringComparison.OrdinalIgnoreCase) && v != word).ToArray();
            var form = FindForm();
            if (matches.Length == 0 || form == null)
            {
                _list.Visible = false;
                return;
            }
            _list.Items.Clear();
            _list.Items.AddRange(matches);
            _list.SelectedIndex = 0;
            if (_list.Parent != form) form.Controls.Add(_list);
            _list.Bounds = new Rectangle(form.PointToClient(Parent.PointToScreen(new Point(Left, Bottom))), new Size(Width, _list.Height));
            _list.Visible = true;
            _list.BringToFront();
        }

        protected override bool IsInputKey(Keys keyData) => (_list.Visible && keyData == Keys.Tab) || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_list.Visible)
            {
                switch (e.KeyCode)
                {
                    case Keys.Down: _list.SelectedIndex = System.Math.Min(_list.SelectedIndex + 1, _list.Items.Count - 1); break;
                    case Keys.Up: _list.SelectedIndex = System.Math.Max(_list.SelectedIndex - 1, 0); break;
                    case Keys.Enter:
                    case Keys.Tab: Accept(); break;
                    case Keys.Escape: _list.Visible = false; break;
                    default: base.OnKeyDown(e); return;
                }
                e.Handled = e.SuppressKeyPress = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Puts the chosen value in place of the word being typed.
        /// </summary>
        private void Accept()
        {
            var value = _list.SelectedItem as string;
            _list.Visible = false;
            if (value == null) return;
            int start = WordStart, caret = SelectionStart;
            Text = Text.Substring(0, start) + value + Text.Substring(caret);
            SelectionStart = start + value.Length;
            Focus();
        }
    }
}
