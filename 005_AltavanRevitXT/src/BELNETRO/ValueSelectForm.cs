using System.Collections.Generic;
using System.Windows.Forms;
using Altavan.Library;

namespace Altavan.RevitXT.BELNETRO
{
    /// <summary>
    /// Asks for a value: one of Values or a typed one, starting from DefaultValue.
    /// </summary>
    public class ValueSelectForm : Form
    {
        readonly GroupBox _group;
        readonly ComboBox _value;

        public ValueSelectForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 100);
            _group = new GroupBox { Left = 12, Top = 6, Width = 336, Height = 52 };
            _value = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, Left = 8, Top = 20, Width = 320 };
            _group.Controls.Add(_value);
            var ok = new Button { Text = Locale._T("OK"), DialogResult = DialogResult.OK, Left = 192, Top = 66, Width = 75 };
            var cancel = new Button { Text = Locale._T("Cancel"), DialogResult = DialogResult.Cancel, Left = 273, Top = 66, Width = 75 };
            Controls.AddRange(new Control[] { _group, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public List<string> Values { set { _value.Items.Clear(); _value.Items.AddRange(value.ToArray()); } }
        public string DefaultValue { set { _value.Text = value; } }
        public string Title { get { return Text; } set { Text = value; } }
        public string GroupText { get { return _group.Text; } set { _group.Text = value; } }
        public string SelectedValue => _value.Text;
    }
}
