/*
 * Shows a Revit dialog that moves selected annotation elements so one edge of each element's
 * bounding box lines up with a reference point, pulled in by a user offset. The constructor stores
 * the application, document, selection and two points, reads a default element's box in the active
 * view, and fills four offset boxes from saved settings. Each direction button passes its offset
 * to AlignElements, which moves the matching elements one at a time and refreshes views. The Close
 * button saves the offsets, and FormClosed releases the unit data. The file also adds Min, Max and
 * Sum helpers for ListBox selected indices.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Components;
using Altavan.RevitXT.Library.Extensions;
using Altavan.Library;
using Altavan.RevitXT.Properties;

using Document = Autodesk.Revit.DB.Document;
using Settings = Altavan.RevitXT.Properties.Settings;

namespace Altavan.RevitXT.Annotation
{
    using Selection = Autodesk.Revit.UI.Selection.Selection;

    /// <summary>
    /// Each helper walks the selected indices once; for indices {2, 5, 7}, Min gives 2, Max gives 7
    /// and Sum gives 14.
    /// </summary>
    internal static class SelectedIndexCollectionExtensions
    {
        public static int Min(this ListBox.SelectedIndexCollection col)
        {
            // An empty selection makes Min return int.MaxValue, because nothing lowers the start
            // value.
            var min = int.MaxValue;
            foreach (int i in col)
            {
                if (i < min)
                    min = i;
            }
            return min;
        }

        public static int Max(this ListBox.SelectedIndexCollection col)
        {
            // An empty selection makes Max return int.MinValue.
            var max = int.MinValue;
            foreach (int i in col)
            {
                if (i > max)
                    max = i;
            }
            return max;
        }

        public static int Sum(this ListBox.SelectedIndexCollection col)
        {
            // An empty selection gives 0.
            var sum = 0;
            foreach (int i in col)
                sum += i;
            return sum;
        }
    }

    /// <summary>
    ///     Summary description for SimpleAlignForm.
    /// </summary>
    public class SimpleAlignForm : System.Windows.Forms.Form
    {
        private UIApplication _uiapp;
        private Document _doc;
        private Selection _ss;
        /// <summary>
        /// _posL gives the target X for left alignment and the target Y for bottom alignment.
        /// </summary>
        private XYZ _posL;
        /// <summary>
        /// _posR gives the target X for right alignment and the target Y for top alignment.
        /// </summary>
        private XYZ _posR;
        /// <summary>
        /// Shared working box, overwritten by each GetDimensions call; AlignElements reads it right
        /// after refreshing it for the current element.
        /// </summary>
        private BoundingBoxXYZ _bboxtext;
        /// <summary>
        /// These four values pick the branch in AlignElements.
        /// </summary>
        private const int ALIGN_TOP = 1;
        private const int ALIGN_BOTTOM = 2;
        private const int ALIGN_LEFT = 3;
        private const int ALIGN_RIGHT = 4;
        private ProjectUnitData _pud = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TrackBar trackBar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnRight;
        private UnitTextBoxX txtOffsetBottom;
        private System.Windows.Forms.Button btnLeft;
        private UnitTextBoxX txtOffsetTop;
        private UnitTextBoxX txtOffsetLeft;
        private System.Windows.Forms.Button btnBottom;
        private System.Windows.Forms.Button btnTop;
        private UnitTextBoxX txtOffsetRight;
        private DevComponents.DotNetBar.SuperTooltip sToolTip;
        
        public SimpleAlignForm(UIApplication uiapp, Document d, Element defaultElement, Selection ss, XYZ pL, XYZ pR)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            ControlLocalizator.Localize(this);
            // The title is looked up from the form's Tag, which InitializeComponent sets.
            Text = Locale._T(Tag.ToString());
            WindowHandle.FixDisplayScaling(this);

            this._uiapp = uiapp;
            this._doc = d;
            // This unit data formats and parses the offset boxes and is cleaned up in
            // SimpleAlignForm_FormClosed.
            _pud = new ProjectUnitData(_doc.MyUnits(), _uiapp);
            this._ss = ss;
            this._posL = pL;
            this._posR = pR;

            // The default element's box is read first, but AlignElements replaces it with each
            // selected element's own box.
            GetDimensions(defaultElement);
            LoadSettings();

            // The transparency controls stay hidden, so trackBar_Scroll cannot fire while they are
            // hidden.
            label1.Visible = false;
            trackBar.Visible = false;
        }

        private void GetDimensions(Element e)
        {
            // The box is taken in the active view's terms, so the alignment follows what that view
            // shows.
            _bboxtext = e.get_BoundingBox(_doc.ActiveView);
        }

        private void LoadSettings()
        {
            txtOffsetBottom.SetText(_pud, Settings.Default.OffsetTextBottom);
            txtOffsetLeft.SetText(_pud, Settings.Default.OffsetTextLeft);
            txtOffsetRight.SetText(_pud, Settings.Default.OffsetTextRight);
            txtOffsetTop.SetText(_pud, Settings.Default.OffsetTextTop);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Offsets are saved only through this handler, which Escape also reaches because
            // btnClose is the CancelButton; closing from the title bar skips it.
            Settings.Default.OffsetTextLeft = txtOffsetLeft.DoubleValue;
            Settings.Default.OffsetTextRight = txtOffsetRight.DoubleValue;
            Settings.Default.OffsetTextTop = txtOffsetTop.DoubleValue;
            Settings.Default.OffsetTextBottom = txtOffsetBottom.DoubleValue;
            Settings.Default.Save();

            Close();
        }

        private void AlignElements(int alignment, double offset)
        {
            XYZ delta = XYZ.Zero;
            foreach (Element el in _ss.GetElements(_doc))
            {
                // The type tests compare exact runtime types, so subclasses of TextNote or
                // TextElement do not match; plain Elements qualify only when their type element's
                // runtime type name equals the Symbol string.
                if (el.GetType() == typeof(TextNote) || 
                   (el.GetType() == typeof(TextElement) && el.GetParameterByName("Label") != null) ||
                   (el.GetType() == typeof(Element) && _doc.GetElement(el.GetTypeId())?.GetType().ToString() == "Autodesk.Revit.DB.Symbol") )
                {
                    GetDimensions(el);
                    if (alignment == ALIGN_TOP)
                    {
                        // Top moves Max.Y to _posR.Y - offset and keeps X and Z. For Max (10, 20,
                        // 0), _posR.Y 30 and offset 2, the target is (10, 28, 0) and delta is (0,
                        // 8, 0).
                        delta = new XYZ(_bboxtext.Max.X, _posR.Y - offset,
                            _bboxtext.Max.Z) - _bboxtext.Max;
                    }
                    else if (alignment == ALIGN_BOTTOM)
                    {
                        // Bottom moves Min.Y up to _posL.Y + offset.
                        delta = new XYZ(_bboxtext.Min.X, _posL.Y + offset,
                            _bboxtext.Min.Z) - _bboxtext.Min;
                    }
                    else if (alignment == ALIGN_LEFT)
                    {
                        // Left moves Min.X to _posL.X + offset.
                        delta = new XYZ(_posL.X + offset, _bboxtext.Min.Y,
                            _bboxtext.Min.Z) - _bboxtext.Min;
                    }
                    else if (alignment == ALIGN_RIGHT)
                    {
                        // Right moves Max.X to _posR.X - offset.
                        delta = new XYZ(_posR.X - offset, _bboxtext.Max.Y,
                            _bboxtext.Max.Z) - _bboxtext.Max;
                    }
                    el.MoveElement(_doc, delta);
                    // The box is re-read after the move, so _bboxtext ends on the last moved
                    // element's new position.
                    GetDimensions(el);
                    // Views are refreshed after each element, not once at the end.
                    Views.RefreshViews(_uiapp);
                }
            }
        }

        private void btnTop_Click(object sender, EventArgs e)
        {
            var ot = txtOffsetTop.DoubleValue;
            AlignElements(ALIGN_TOP, ot);
        }

        private void btnBottom_Click(object sender, EventArgs e)
        {
            var ot = txtOffsetBottom.DoubleValue;
            AlignElements(ALIGN_BOTTOM, ot);
        }

        private void btnLeft_Click(object sender, EventArgs e)
        {
            var ot = txtOffsetLeft.DoubleValue;
            AlignElements(ALIGN_LEFT, ot);
        }

        private void btnRight_Click(object sender, EventArgs e)
        {
            var ot = txtOffsetRight.DoubleValue;
            AlignElements(ALIGN_RIGHT, ot);
        }

        private void trackBar_Scroll(object sender, EventArgs e)
        {
            // The trackBar range of 20 to 100 gives an Opacity from 0.2 to 1.0.
            Opacity = trackBar.Value/100.0;
        }

        private void SimpleAlignForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _pud.Cleanup();
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleAlignForm));
            this.btnClose = new System.Windows.Forms.Button();
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnRight = new System.Windows.Forms.Button();
            this.txtOffsetBottom = new UnitTextBoxX();
            this.btnLeft = new System.Windows.Forms.Button();
            this.txtOffsetTop = new UnitTextBoxX();
            this.txtOffsetLeft = new UnitTextBoxX();
            this.btnBottom = new System.Windows.Forms.Button();
            this.btnTop = new System.Windows.Forms.Button();
            this.txtOffsetRight = new UnitTextBoxX();
            this.sToolTip = new DevComponents.DotNetBar.SuperTooltip();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(282, 103);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 101;
            this.btnClose.Tag = "Close";
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // trackBar
            // 
            this.trackBar.Location = new System.Drawing.Point(87, 101);
            this.trackBar.Maximum = 100;
            this.trackBar.Minimum = 20;
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(101, 45);
            this.trackBar.TabIndex = 10;
            this.trackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar.Value = 100;
            this.trackBar.Visible = false;
            this.trackBar.Scroll += new System.EventHandler(this.trackBar_Scroll);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 101);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Transparency";
            this.label1.Visible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnRight);
            this.groupBox1.Controls.Add(this.txtOffsetBottom);
            this.groupBox1.Controls.Add(this.btnLeft);
            this.groupBox1.Controls.Add(this.txtOffsetTop);
            this.groupBox1.Controls.Add(this.txtOffsetLeft);
            this.groupBox1.Controls.Add(this.btnBottom);
            this.groupBox1.Controls.Add(this.btnTop);
            this.groupBox1.Controls.Add(this.txtOffsetRight);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(345, 83);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "Text Offset";
            this.groupBox1.Text = "Text Offset";
            // 
            // btnRight
            // 
            this.btnRight.Location = new System.Drawing.Point(6, 48);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(75, 23);
            this.sToolTip.SetSuperTooltip(this.btnRight, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("btnRight.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.System));
            this.btnRight.TabIndex = 1003;
            this.btnRight.Tag = "Right";
            this.btnRight.Text = "Right";
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // txtOffsetBottom
            // 
            this.txtOffsetBottom.BackColor = System.Drawing.Color.White;
            this.txtOffsetBottom.Border.Class = "TextBoxBorder";
            this.txtOffsetBottom.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOffsetBottom.DisabledBackColor = System.Drawing.Color.White;
            this.txtOffsetBottom.ForeColor = System.Drawing.Color.Black;
            this.txtOffsetBottom.Location = new System.Drawing.Point(263, 51);
            this.txtOffsetBottom.Name = "txtOffsetBottom";
            this.txtOffsetBottom.Size = new System.Drawing.Size(75, 20);
            this.txtOffsetBottom.TabIndex = 2004;
            this.txtOffsetBottom.Text = "0";
            this.txtOffsetBottom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnLeft
            // 
            this.btnLeft.Location = new System.Drawing.Point(6, 19);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(75, 23);
            this.sToolTip.SetSuperTooltip(this.btnLeft, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("btnLeft.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.System));
            this.btnLeft.TabIndex = 1001;
            this.btnLeft.Tag = "Left";
            this.btnLeft.Text = "Left";
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // txtOffsetTop
            // 
            this.txtOffsetTop.BackColor = System.Drawing.Color.White;
            this.txtOffsetTop.Border.Class = "TextBoxBorder";
            this.txtOffsetTop.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOffsetTop.DisabledBackColor = System.Drawing.Color.White;
            this.txtOffsetTop.ForeColor = System.Drawing.Color.Black;
            this.txtOffsetTop.Location = new System.Drawing.Point(263, 22);
            this.txtOffsetTop.Name = "txtOffsetTop";
            this.txtOffsetTop.Size = new System.Drawing.Size(75, 20);
            this.txtOffsetTop.TabIndex = 2002;
            this.txtOffsetTop.Text = "0";
            this.txtOffsetTop.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtOffsetLeft
            // 
            this.txtOffsetLeft.BackColor = System.Drawing.Color.White;
            this.txtOffsetLeft.Border.Class = "TextBoxBorder";
            this.txtOffsetLeft.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOffsetLeft.DisabledBackColor = System.Drawing.Color.White;
            this.txtOffsetLeft.ForeColor = System.Drawing.Color.Black;
            this.txtOffsetLeft.Location = new System.Drawing.Point(87, 22);
            this.txtOffsetLeft.Name = "txtOffsetLeft";
            this.txtOffsetLeft.Size = new System.Drawing.Size(75, 20);
            this.txtOffsetLeft.TabIndex = 2001;
            this.txtOffsetLeft.Text = "0";
            this.txtOffsetLeft.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnBottom
            // 
            this.btnBottom.Location = new System.Drawing.Point(182, 48);
            this.btnBottom.Name = "btnBottom";
            this.btnBottom.Size = new System.Drawing.Size(75, 23);
            this.sToolTip.SetSuperTooltip(this.btnBottom, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("btnBottom.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.System));
            this.btnBottom.TabIndex = 1004;
            this.btnBottom.Tag = "Bottom";
            this.btnBottom.Text = "Bottom";
            this.btnBottom.UseVisualStyleBackColor = true;
            this.btnBottom.Click += new System.EventHandler(this.btnBottom_Click);
            // 
            // btnTop
            // 
            this.btnTop.Location = new System.Drawing.Point(182, 19);
            this.btnTop.Name = "btnTop";
            this.btnTop.Size = new System.Drawing.Size(75, 23);
            this.sToolTip.SetSuperTooltip(this.btnTop, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("btnTop.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.System));
            this.btnTop.TabIndex = 1002;
            this.btnTop.Tag = "Top";
            this.btnTop.Text = "Top";
            this.btnTop.UseVisualStyleBackColor = true;
            this.btnTop.Click += new System.EventHandler(this.btnTop_Click);
            // 
            // txtOffsetRight
            // 
            this.txtOffsetRight.BackColor = System.Drawing.Color.White;
            this.txtOffsetRight.Border.Class = "TextBoxBorder";
            this.txtOffsetRight.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOffsetRight.DisabledBackColor = System.Drawing.Color.White;
            this.txtOffsetRight.ForeColor = System.Drawing.Color.Black;
            this.txtOffsetRight.Location = new System.Drawing.Point(87, 51);
            this.txtOffsetRight.Name = "txtOffsetRight";
            this.txtOffsetRight.Size = new System.Drawing.Size(75, 20);
            this.txtOffsetRight.TabIndex = 2003;
            this.txtOffsetRight.Text = "0";
            this.txtOffsetRight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // sToolTip
            // 
            this.sToolTip.DefaultTooltipSettings = new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", null, null, DevComponents.DotNetBar.eTooltipColor.System);
            this.sToolTip.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            // 
            // SimpleAlignForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(369, 138);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.trackBar);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SimpleAlignForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Simple Align";
            this.Text = "Simple Align";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SimpleAlignForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
