using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Altavan.Library;
using Altavan.RevitXT.Family.Controllers;

namespace Altavan.RevitXT.Family
{
    /// <summary>
    /// Lists the saved BIM queries with check boxes; OK returns the names checked in Selected.
    /// </summary>
    public class BIMQLPresetsForm : Form
    {
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        private BIMQLController _controller;

        public BIMQLPresetsForm()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = Locale._T("Cancel"), DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = Locale._T("OK"), DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(_list);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Text = Locale._T("Delete Presets");
            ClientSize = new Size(320, 360);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
        }

        internal BIMQLController Controller
        {
            get { return _controller; }
            set
            {
                _controller = value;
                _list.Items.Clear();
                _list.Items.AddRange(value.UiModel.Presets.Select(p => (object)p.Name).ToArray());
            }
        }

        public List<string> Selected => _list.CheckedItems.Cast<string>().ToList();
    }
}
