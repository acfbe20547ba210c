/*
 * Shows a dialog for choosing a 3D view and stretching its crop box to a chosen aspect ratio, and
 * for switching that view's far clip on or off. The constructor fills the view list, restores the
 * last orientation and ratio from user settings, and reads the far clip state of the selected
 * view. OK recomputes one side of the crop box around its centre and saves the settings. The far
 * clip checkbox writes to the selected view as soon as it changes, whether or not OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Altavan.Library;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.View
{
    public class DefineCropRegion3DForm : System.Windows.Forms.Form
    {
        Document _document;
        Autodesk.Revit.DB.View3D _view;
        public Dictionary<string, Autodesk.Revit.DB.View> _views;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.RadioButton rbtnHRZ;
        private System.Windows.Forms.RadioButton rbtnVRT;
        private System.Windows.Forms.Label lblAspect;
        private System.Windows.Forms.ComboBox cmbAspect;
        private System.Windows.Forms.CheckBox chkFarClip;
        private System.Windows.Forms.Label lblView;
        private System.Windows.Forms.ComboBox cmbView;
        private DevComponents.DotNetBar.SuperTooltip sToolTip;
        private System.Windows.Forms.GroupBox groupBox1;

        public DefineCropRegion3DForm(Document d)
        {
            InitializeComponent();

            // Localize Form
            Altavan.Library.ControlLocalizator.Localize(this);
            // The title is translated from the Tag set in InitializeComponent, so
            // InitializeComponent must run first and Tag must not be null.
            Text = Locale._T(Tag.ToString());

            WindowHandle.FixDisplayScaling(this);

            _document = d;
            GetAllViews();

            if (Properties.Settings.Default.Horizontal)
            {
                rbtnHRZ.Checked = true;
                rbtnVRT.Checked = false;
            }
            else
            {
                rbtnHRZ.Checked = false;
                rbtnVRT.Checked = true;
            }

            // A saved ratio that is not in the list leaves SelectedIndex at -1, so it falls back
            // to the first entry, "1:1".
            cmbAspect.SelectedItem = Properties.Settings.Default.AspectRatio;
            if (cmbAspect.SelectedIndex < 0)
            {
                cmbAspect.SelectedIndex = 0;
            }

            // With no 3D views SelectedItem is null, and the cast and Parameters access would
            // throw, so the far clip state is read only when views exist.
            if (_views.Count != 0)
            {
                chkFarClip.Checked = GetFarClipActive(((View3D)cmbView.SelectedItem).Parameters);
            }
        }
        
        // Get 3D views

        private void GetAllViews()
        {
            _views = Views.Get3DViews(_document);

            // show in ComboBox

            if (_views.Count != 0)
            {
                List<Autodesk.Revit.DB.View> v = new List<Autodesk.Revit.DB.View>(_views.Values);
                if (v.Count > 0)
                {
                    // Binding the list selects its first view and raises SelectedIndexChanged,
                    // which already syncs the far clip checkbox.
                    cmbView.DataSource =  v;
                    cmbView.ValueMember = "Name";
                    cmbView.DisplayMember = "Name";
                }
            }
        }

        private void rbtnHRZ_Click(object sender, System.EventArgs e)
        {
            rbtnHRZ.Checked = true;
            rbtnVRT.Checked = false;
        }

        private void rbtnVRT_Click(object sender, System.EventArgs e)
        {
            rbtnHRZ.Checked = false;
            rbtnVRT.Checked = true;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // These defaults handle "16:10", which has no branch of its own below.
            int a = 16;
            int b = 10;            

            _view = (Autodesk.Revit.DB.View3D)cmbView.SelectedItem;            

            // Aspect ratio

            if (cmbAspect.Text == "1:1")
            {
                a = 1;
                b = 1;
            }
            else if (cmbAspect.Text == "3:2")
            {
                a = 3;
                b = 2;
            }
            else if (cmbAspect.Text == "4:3")
            {
                a = 4;
                b = 3;
            }
            else if (cmbAspect.Text == "16:9")
            {
                a = 16;
                b = 9;
            }

            // Returning here skips the settings save, but btnOK's DialogResult still closes a
            // modal dialog.
            if (_view == null)
            {
                return;
            }

            BoundingBoxXYZ bounding = _view.CropBox;

            if (rbtnHRZ.Checked == false)
            {
                // Keep vertical: the height stays and the width becomes height*a/b, split evenly
                // on both sides. For example, a crop 10 wide and 8 high at 16:9 gives v = 8*16/9 -
                // 10 ≈ 4.22, so Min.X moves 2.11 left and Max.X moves 2.11 right.
                double v = (_view.CropBox.Max.Y - _view.CropBox.Min.Y) * a / b - (_view.CropBox.Max.X - _view.CropBox.Min.X);

                double min = _view.CropBox.Min.X - v / 2;
                double max = _view.CropBox.Max.X + v / 2;

                bounding.Min = new XYZ(min, bounding.Min.Y, bounding.Min.Z);
                bounding.Max = new XYZ(max, bounding.Max.Y, bounding.Max.Z);
            }
            else
            {
                // Keep horizontal: the width stays and the height becomes width*b/a. For example,
                // 16 wide and 12 high at 16:9 gives h = 9 - 12 = -3, so each Y edge moves 1.5
                // inward to a height of 9.
                double h = (_view.CropBox.Max.X - _view.CropBox.Min.X) * b / a - (_view.CropBox.Max.Y - _view.CropBox.Min.Y);

                double min = _view.CropBox.Min.Y - h / 2;
                double max = _view.CropBox.Max.Y + h / 2;

                bounding.Min = new XYZ(bounding.Min.X, min, bounding.Min.Z);
                bounding.Max = new XYZ(bounding.Max.X, max, bounding.Max.Z);
            }

            _view.CropBox = bounding;

            _view.CropBox = _view.CropBox;

            // The settings are saved only after a crop is applied, and the constructor reads them
            // on the next opening.
            Properties.Settings.Default.AspectRatio = cmbAspect.Text;
            Properties.Settings.Default.Horizontal = rbtnHRZ.Checked;
            Properties.Settings.Default.Save();           
        }

        ////////////
        // Far Clip
        ////////////

        public void SetFarClipActive(bool active, ParameterSet ps)
        {
            // Sets every parameter whose built-in id is VIEWER_BOUND_ACTIVE_FAR to 1 or 0, and
            // leaves the others unchanged.
            ParameterSetIterator iterator = ps.ForwardIterator();
            while (iterator.MoveNext())
            {
                Parameter p = (Parameter)iterator.Current;
                InternalDefinition definition = p.Definition as InternalDefinition;
                // Parameters without an InternalDefinition have no built-in id, so the as-cast
                // yields null and they are skipped.
                if (definition != null && definition.BuiltInParameter == BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR)
                {
                    if (active == true) p.Set(1);
                    else p.Set(0);
                }
            }
        }        

        /// <summary>
        /// Returns the value of the first far clip parameter found, true only when it equals 1, and
        /// false when the view has no such parameter.
        /// </summary>
        public bool GetFarClipActive(ParameterSet ps)
        {
            ParameterSetIterator iterator = ps.ForwardIterator();
            while (iterator.MoveNext())
            {
                Parameter p = (Parameter)iterator.Current;
                InternalDefinition definition = p.Definition as InternalDefinition;
                if (definition != null && definition.BuiltInParameter == BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR)
                {
                    if (p.AsInteger() == 1)
                    {
                        return true;
                    }
                    else return false;
                }
            }
            return false;
        }  

        private void cmbView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting Checked raises CheckedChanged only if the value differs, and that handler
            // then writes the value just read back to the view.
            chkFarClip.Checked = GetFarClipActive(((View3D)cmbView.SelectedItem).Parameters);
        }

        private void chkFarClip_CheckedChanged(object sender, EventArgs e)
        {
            // The change goes to the view at once, and Cancel does not revert it.
            SetFarClipActive(chkFarClip.Checked, ((View3D)cmbView.SelectedItem).Parameters);
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefineCropRegion3DForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.rbtnHRZ = new System.Windows.Forms.RadioButton();
            this.rbtnVRT = new System.Windows.Forms.RadioButton();
            this.lblAspect = new System.Windows.Forms.Label();
            this.cmbAspect = new System.Windows.Forms.ComboBox();
            this.chkFarClip = new System.Windows.Forms.CheckBox();
            this.lblView = new System.Windows.Forms.Label();
            this.cmbView = new System.Windows.Forms.ComboBox();
            this.sToolTip = new DevComponents.DotNetBar.SuperTooltip();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(268, 173);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 101;
            this.btnCancel.Tag = "Cancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(187, 173);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 100;
            this.btnOK.Tag = "OK";
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // rbtnHRZ
            // 
            this.rbtnHRZ.AutoSize = true;
            this.rbtnHRZ.Checked = true;
            this.rbtnHRZ.Location = new System.Drawing.Point(135, 48);
            this.rbtnHRZ.Name = "rbtnHRZ";
            this.rbtnHRZ.Size = new System.Drawing.Size(98, 17);
            this.sToolTip.SetSuperTooltip(this.rbtnHRZ, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("rbtnHRZ.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.Gray));
            this.rbtnHRZ.TabIndex = 2002;
            this.rbtnHRZ.TabStop = true;
            this.rbtnHRZ.Tag = "Keep horizontal";
            this.rbtnHRZ.Text = "Keep horizontal";
            this.rbtnHRZ.UseVisualStyleBackColor = true;
            this.rbtnHRZ.Click += new System.EventHandler(this.rbtnHRZ_Click);
            // 
            // rbtnVRT
            // 
            this.rbtnVRT.AutoSize = true;
            this.rbtnVRT.Location = new System.Drawing.Point(135, 71);
            this.rbtnVRT.Name = "rbtnVRT";
            this.rbtnVRT.Size = new System.Drawing.Size(87, 17);
            this.sToolTip.SetSuperTooltip(this.rbtnVRT, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("rbtnVRT.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.Gray));
            this.rbtnVRT.TabIndex = 2003;
            this.rbtnVRT.Tag = "Keep vertical";
            this.rbtnVRT.Text = "Keep vertical";
            this.rbtnVRT.UseVisualStyleBackColor = true;
            this.rbtnVRT.Click += new System.EventHandler(this.rbtnVRT_Click);
            // 
            // lblAspect
            // 
            this.lblAspect.Location = new System.Drawing.Point(12, 100);
            this.lblAspect.Name = "lblAspect";
            this.lblAspect.Size = new System.Drawing.Size(117, 13);
            this.lblAspect.TabIndex = 4;
            this.lblAspect.Tag = "Aspect ratio:";
            this.lblAspect.Text = "Aspect ratio:";
            this.lblAspect.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbAspect
            // 
            this.cmbAspect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAspect.FormattingEnabled = true;
            this.cmbAspect.Items.AddRange(new object[] {
            "1:1",
            "3:2",
            "4:3",
            "16:9",
            "16:10"});
            this.cmbAspect.Location = new System.Drawing.Point(135, 97);
            this.cmbAspect.Name = "cmbAspect";
            this.cmbAspect.Size = new System.Drawing.Size(187, 21);
            this.cmbAspect.TabIndex = 2004;
            // 
            // chkFarClip
            // 
            this.chkFarClip.AutoSize = true;
            this.chkFarClip.Location = new System.Drawing.Point(135, 124);
            this.chkFarClip.Name = "chkFarClip";
            this.chkFarClip.Size = new System.Drawing.Size(94, 17);
            this.chkFarClip.TabIndex = 2005;
            this.chkFarClip.Tag = "Far Clip Active";
            this.chkFarClip.Text = "Far Clip Active";
            this.chkFarClip.UseVisualStyleBackColor = true;
            this.chkFarClip.CheckedChanged += new System.EventHandler(this.chkFarClip_CheckedChanged);
            // 
            // lblView
            // 
            this.lblView.Location = new System.Drawing.Point(12, 24);
            this.lblView.Name = "lblView";
            this.lblView.Size = new System.Drawing.Size(117, 13);
            this.lblView.TabIndex = 7;
            this.lblView.Tag = "Camera View:";
            this.lblView.Text = "Camera View:";
            this.lblView.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbView
            // 
            this.cmbView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbView.FormattingEnabled = true;
            this.cmbView.Location = new System.Drawing.Point(135, 21);
            this.cmbView.Name = "cmbView";
            this.cmbView.Size = new System.Drawing.Size(187, 21);
            this.cmbView.TabIndex = 2001;
            this.cmbView.SelectedIndexChanged += new System.EventHandler(this.cmbView_SelectedIndexChanged);
            // 
            // sToolTip
            // 
            this.sToolTip.DefaultTooltipSettings = new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", null, null, DevComponents.DotNetBar.eTooltipColor.Gray);
            this.sToolTip.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblView);
            this.groupBox1.Controls.Add(this.cmbView);
            this.groupBox1.Controls.Add(this.rbtnHRZ);
            this.groupBox1.Controls.Add(this.rbtnVRT);
            this.groupBox1.Controls.Add(this.chkFarClip);
            this.groupBox1.Controls.Add(this.lblAspect);
            this.groupBox1.Controls.Add(this.cmbAspect);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(331, 155);
            this.groupBox1.TabIndex = 2006;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "Crop Region Properties";
            this.groupBox1.Text = "Crop Region Properties";
            // 
            // DefineCropRegion3DForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(355, 208);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DefineCropRegion3DForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Camera View Crop Region";
            this.Text = "Camera View Crop Region";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
