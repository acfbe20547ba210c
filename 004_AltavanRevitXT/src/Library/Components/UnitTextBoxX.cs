/*
 * A text box for length values that rewrites what the user typed into project-unit text. SetText
 * must first supply a ProjectUnitData; until then validation accepts any text and DoubleValue
 * returns 0. The text seen on click or entry is remembered so that a rejected value can be
 * restored. Pressing Return asks the parent form to validate, which runs OnValidating. Once unit
 * data is set, reading DoubleValue also rewrites Text into its converted form before parsing it.
 */
using Autodesk.Revit.DB;
using Altavan.Library;
using Altavan.Library.Components;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Extensions;
using DevComponents.DotNetBar.Controls;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Altavan.RevitXT.Library.Components
{
    /// <summary>
    /// UnitTextBoxX
    /// </summary>
    public class UnitTextBoxX : TextBoxX
    {
        private string _decimalSeparator;
        private string _defaultDecimalSeparator;
        private string _groupSeparator;
        private string _defaultGroupSeparator;
        private string _negativeSign;
        private string _oldValue = string.Empty;
        private IFormatProvider _provider;
        private ProjectUnitData _pud;
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitTextBoxX"/> class.
        /// </summary>
        public UnitTextBoxX()
            : base()
        {
            InitializeComponent();
            new TextBoxOnPaste(this);

            NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

            _decimalSeparator = numberFormatInfo.NumberDecimalSeparator;
            _groupSeparator = numberFormatInfo.NumberGroupSeparator;
            _negativeSign = numberFormatInfo.NegativeSign;
            _provider = CultureInfo.CurrentCulture;

            // Save default values
            _defaultDecimalSeparator = _decimalSeparator;
            _defaultGroupSeparator = _groupSeparator;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Remember the text before editing so OnValidating can put it back, then select all of
            // it so typing replaces the old value.
            _oldValue = Text;
            this.SelectionStart = 0;
            SelectionLength = Text.Length;
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            _oldValue = Text;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Return triggers validation only when the box sits directly on a Form; inside a panel
            // or other container Parent is not a Form and nothing happens.
            if (e.KeyCode == Keys.Return && Parent is System.Windows.Forms.Form form) form.Validate();
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            // Without unit data from SetText there is nothing to convert with, so any text is
            // accepted as is.
            if (_pud != null)
            {
                string nubmer = _pud.ToProjectNubmer(Text);
                string length = _pud.GetProjectLength(nubmer, 0.0);
                // An empty conversion result is treated as invalid input: the user sees a message,
                // Cancel keeps focus in the box, and the earlier text comes back.
                if (length.IsEmpty())
                {
                    Messages.ShowClose(Locale._T("Enter a value."), Locale._T("Enter a numeric value or value with units."));
                    e.Cancel = true;
                    Text = _oldValue;
                }
                else
                {
                    Text = length;
                }
            }
        }

        /// <summary>
        /// DoubleValue
        /// </summary>
        [Browsable(false)]
        public double DoubleValue
        {
            get
            {
                double value = 0.0;

                if (_pud != null)
                {
                    // Text goes through the same two conversions as OnValidating before it is
                    // parsed, so reading this property can change what the box shows.
                    Text = _pud.GetProjectLength(_pud.ToProjectNubmer(Text), 0.0);
                    value = _pud.GetProjectLength(Text);
                }

                return value;
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        public void SetText(ProjectUnitData pud, double value)
        {
            if (pud != null)
            {
                _pud = pud;
                // The API value is converted to project units and formatted before it is shown.
                string text = _pud.FormatLength(_pud.ConvertLengthFromAPI(value)).ToString();

                // Imperial text goes through GetProjectLength so it matches what OnValidating
                // produces; other units are only put into regional number form.
                if (_pud.IsImperial())
                {
                    Text = _pud.GetProjectLength(text, 0.0);
                }
                else
                {
                    base.Text = _pud.ToRegionalNumber(text);
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="UnitTextBoxX"/> and
        /// optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// Whether to release the managed resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
