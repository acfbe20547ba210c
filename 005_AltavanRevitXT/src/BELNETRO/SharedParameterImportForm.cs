using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Altavan.Library;

namespace Altavan.RevitXT.BELNETRO
{
    /// <summary>
    /// Asks how shared parameters come into the family: the parameter group they are shown under, and
    /// instance or type parameters.
    /// </summary>
    public class SharedParameterImportForm : Form
    {
        readonly ComboBox _group;
        readonly CheckBox _instance;

        public SharedParameterImportForm()
        {
            Text = Locale._T("Import Shared Parameters");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 110);
            _group = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 110, Top = 12, Width = 198 };
            _group.Items.AddRange(Enum.GetValues(typeof(BuiltInParameterGroup)).Cast<BuiltInParameterGroup>()
                .Where(g => g != BuiltInParameterGroup.INVALID).Select(g => (object)LabelUtils.GetLabelFor(g)).ToArray());
            _group.SelectedIndex = 0;
            _instance = new CheckBox { Text = Locale._T("Instance"), Left = 110, Top = 42, Width = 198 };
            var ok = new Button { Text = Locale._T("OK"), DialogResult = DialogResult.OK, Left = 152, Top = 76, Width = 75 };
            var cancel = new Button { Text = Locale._T("Cancel"), DialogResult = DialogResult.Cancel, Left = 233, Top = 76, Width = 75 };
            Controls.AddRange(new Control[] { new Label { Text = Locale._T("Group under"), Left = 12, Top = 15, Width = 95 }, _group, _instance, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public BuiltInParameterGroup SelectedGroup => Enum.GetValues(typeof(BuiltInParameterGroup)).Cast<BuiltInParameterGroup>()
            .Where(g => g != BuiltInParameterGroup.INVALID).ElementAt(System.Math.Max(0, _group.SelectedIndex));

        public bool IsInstance => _instance.Checked;
    }
}
