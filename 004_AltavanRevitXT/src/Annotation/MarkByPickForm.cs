using System;
using System.Windows.Forms;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.Library.Extensions.Windows.Forms;
using Altavan.RevitXT.Annotation.Controllers;

namespace Altavan.RevitXT.Annotation
{
    /// <summary>
    /// The settings of a renumbering by pick (the controller's UiMarkByPickModel): prefix, start index,
    /// increment, suffix, numeric sequence with its number format, and whether marks are swapped. OK checks
    /// the start index, keeps the settings and closes the dialog; the command then lets the user pick.
    /// The command shows it again after each pass, with the next start index.
    /// </summary>
    class MarkByPickForm : Form
    {
        readonly TextBox txtPrefix = new TextBox();
        readonly TextBox txtStart = new TextBox();
        readonly NumericUpDown numIncrement = new NumericUpDown { Minimum = 1, Maximum = 1000 };
        readonly TextBox txtSuffix = new TextBox();
        readonly CheckBox chkNumeric = new CheckBox { Text = Locale._T("Numeric sequence"), AutoSize = true };
        readonly TextBox txtFormat = new TextBox();
        readonly CheckBox chkSwap = new CheckBox { Text = Locale._T("Swap marks"), AutoSize = true };

        public MarkByPickController Controller { get; set; }

        public MarkByPickForm()
        {
            var table = this.LayOutDialog(BtnOK_Click);
            table.AddRow("Prefix", txtPrefix);
            table.AddRow("Start index", txtStart);
            table.AddRow("Increment", numIncrement);
            table.AddRow("Suffix", txtSuffix);
            table.AddRow(null, chkNumeric);
            table.AddRow("Number format", txtFormat);
            table.AddRow(null, chkSwap);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible || Controller == null)
            {
                return;
            }

            var m = Controller.UiModel;
            txtPrefix.Text = m.Prefix;
            txtStart.Text = m.InitialIndex;
            numIncrement.Value = System.Math.Max(numIncrement.Minimum, System.Math.Min(numIncrement.Maximum, m.Increment));
            txtSuffix.Text = m.Suffix;
            chkNumeric.Checked = m.NumericSequence;
            txtFormat.Text = m.Format;
            chkSwap.Checked = m.SwapMark;
        }

        void BtnOK_Click(object sender, EventArgs e)
        {
            var start = txtStart.Text.Trim();
            int number;
            if (start.IsEmpty())
            {
                Messages.ShowWarning(Locale._T("Enter the start index."));
                return;
            }

            if (chkNumeric.Checked && !int.TryParse(start, out number))
            {
                Messages.ShowWarning(Locale._T("The start index of a numeric sequence must be a whole number."));
                return;
            }

            var m = Controller.UiModel;
            m.Prefix = txtPrefix.Text;
            m.InitialIndex = start;
            m.Increment = (int)numIncrement.Value;
            m.Suffix = txtSuffix.Text;
            m.NumericSequence = chkNumeric.Checked;
            m.Format = txtFormat.Text;
            m.SwapMark = chkSwap.Checked;
            Controller.SaveSettings();
            DialogResult = DialogResult.OK;
        }
    }
}
