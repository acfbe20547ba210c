namespace Altavan.RevitXT.View
{
    partial class AlignViewPortOnSheetForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlignViewPortOnSheetForm));
            this.btnClose = new System.Windows.Forms.Button();
            this.btnBottom = new System.Windows.Forms.Button();
            this.btnTop = new System.Windows.Forms.Button();
            this.btnRight = new System.Windows.Forms.Button();
            this.btnLeft = new System.Windows.Forms.Button();
            this.txtOffsetRight = new Altavan.RevitXT.Library.Components.UnitTextBoxX();
            this.txtOffsetLeft = new Altavan.RevitXT.Library.Components.UnitTextBoxX();
            this.txtOffsetTop = new Altavan.RevitXT.Library.Components.UnitTextBoxX();
            this.txtOffsetBottom = new Altavan.RevitXT.Library.Components.UnitTextBoxX();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.sToolTip = new DevComponents.DotNetBar.SuperTooltip();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(282, 108);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 100;
            this.btnClose.Tag = "Close";
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnBottom
            // 
            this.btnBottom.Location = new System.Drawing.Point(182, 48);
            this.btnBottom.Name = "btnBottom";
            this.btnBottom.Size = new System.Drawing.Size(75, 23);
            this.sToolTip.SetSuperTooltip(this.btnBottom, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("btnBottom.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.Office2003));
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
            this.sToolTip.SetSuperTooltip(this.btnTop, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("btnTop.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.Office2003));
            this.btnTop.TabIndex = 1002;
            this.btnTop.Tag = "Top";
            this.btnTop.Text = "Top";
            this.btnTop.UseVisualStyleBackColor = true;
            this.btnTop.Click += new System.EventHandler(this.btnTop_Click);
            // 
            // btnRight
            // 
            this.btnRight.Location = new System.Drawing.Point(6, 48);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(75, 23);
            this.sToolTip.SetSuperTooltip(this.btnRight, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("btnRight.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.Office2003));
            this.btnRight.TabIndex = 1003;
            this.btnRight.Tag = "Right";
            this.btnRight.Text = "Right";
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.Location = new System.Drawing.Point(6, 19);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(75, 23);
            this.sToolTip.SetSuperTooltip(this.btnLeft, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", ((System.Drawing.Image)(resources.GetObject("btnLeft.SuperTooltip"))), null, DevComponents.DotNetBar.eTooltipColor.Office2003));
            this.btnLeft.TabIndex = 1001;
            this.btnLeft.Tag = "Left";
            this.btnLeft.Text = "Left";
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // txtOffsetRight
            // 
            this.txtOffsetRight.Border.Class = "TextBoxBorder";
            this.txtOffsetRight.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOffsetRight.Location = new System.Drawing.Point(87, 51);
            this.txtOffsetRight.Name = "txtOffsetRight";
            this.txtOffsetRight.Size = new System.Drawing.Size(75, 20);
            this.txtOffsetRight.TabIndex = 2003;
            this.txtOffsetRight.Text = "0";
            this.txtOffsetRight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtOffsetLeft
            // 
            this.txtOffsetLeft.Border.Class = "TextBoxBorder";
            this.txtOffsetLeft.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOffsetLeft.Location = new System.Drawing.Point(87, 22);
            this.txtOffsetLeft.Name = "txtOffsetLeft";
            this.txtOffsetLeft.Size = new System.Drawing.Size(75, 20);
            this.txtOffsetLeft.TabIndex = 2001;
            this.txtOffsetLeft.Text = "0";
            this.txtOffsetLeft.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtOffsetTop
            // 
            this.txtOffsetTop.Border.Class = "TextBoxBorder";
            this.txtOffsetTop.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOffsetTop.Location = new System.Drawing.Point(263, 22);
            this.txtOffsetTop.Name = "txtOffsetTop";
            this.txtOffsetTop.Size = new System.Drawing.Size(75, 20);
            this.txtOffsetTop.TabIndex = 2002;
            this.txtOffsetTop.Text = "0";
            this.txtOffsetTop.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtOffsetBottom
            // 
            this.txtOffsetBottom.Border.Class = "TextBoxBorder";
            this.txtOffsetBottom.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtOffsetBottom.Location = new System.Drawing.Point(264, 51);
            this.txtOffsetBottom.Name = "txtOffsetBottom";
            this.txtOffsetBottom.Size = new System.Drawing.Size(75, 20);
            this.txtOffsetBottom.TabIndex = 2004;
            this.txtOffsetBottom.Text = "0";
            this.txtOffsetBottom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
            this.groupBox1.Size = new System.Drawing.Size(345, 85);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "Viewport Offset";
            this.groupBox1.Text = "Viewport Offset";
            // 
            // sToolTip
            // 
            this.sToolTip.DefaultTooltipSettings = new DevComponents.DotNetBar.SuperTooltipInfo("", "", "", null, null, DevComponents.DotNetBar.eTooltipColor.Office2003);
            this.sToolTip.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            // 
            // AlignViewPortOnSheetForm
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(369, 143);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlignViewPortOnSheetForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Align Viewport on Sheet";
            this.Text = "Align Viewport on Sheet";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AlignViewPortOnSheetForm_FormClosed);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnBottom;
        private System.Windows.Forms.Button btnTop;
        private System.Windows.Forms.Button btnRight;
        private System.Windows.Forms.Button btnLeft;
        private Library.Components.UnitTextBoxX txtOffsetRight;
        private Library.Components.UnitTextBoxX txtOffsetLeft;
        private Library.Components.UnitTextBoxX txtOffsetTop;
        private Library.Components.UnitTextBoxX txtOffsetBottom;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevComponents.DotNetBar.SuperTooltip sToolTip;
    }
}
