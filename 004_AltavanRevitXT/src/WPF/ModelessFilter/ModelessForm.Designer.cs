namespace Altavan.RevitXT.WPF.ModelessFilter {
    partial class ModelessForm {
        /// <summary>
        ///Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///Required method for Designer support - do not modify
        ///the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.btnExit = new System.Windows.Forms.Button();
            this.btnPaint = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cmbGrouping = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tree = new Altavan.Library.Components.TreeViewToolbar();
            this.btnIsolate = new System.Windows.Forms.Button();
            this.btnZoomTo = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnResetPaint = new System.Windows.Forms.Button();
            this.clrBox = new Telerik.WinControls.UI.RadColorBox();
            this.btnReset = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clrBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.Image = global::Altavan.RevitXT.Properties.Resources.exit_16;
            this.btnExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExit.Location = new System.Drawing.Point(371, 511);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 0;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnPaint
            // 
            this.btnPaint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPaint.Image = global::Altavan.RevitXT.Properties.Resources.paint_16;
            this.btnPaint.Location = new System.Drawing.Point(231, 513);
            this.btnPaint.Name = "btnPaint";
            this.btnPaint.Size = new System.Drawing.Size(27, 23);
            this.btnPaint.TabIndex = 3;
            this.btnPaint.Tag = "";
            this.btnPaint.UseVisualStyleBackColor = true;
            this.btnPaint.Visible = false;
            this.btnPaint.Click += new System.EventHandler(this.btnPaint_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.cmbGrouping);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.tree);
            this.groupBox1.Location = new System.Drawing.Point(4, 1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(445, 508);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select Instances";
            // 
            // cmbGrouping
            // 
            this.cmbGrouping.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbGrouping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGrouping.FormattingEnabled = true;
            this.cmbGrouping.Location = new System.Drawing.Point(92, 19);
            this.cmbGrouping.Name = "cmbGrouping";
            this.cmbGrouping.Size = new System.Drawing.Size(347, 21);
            this.cmbGrouping.TabIndex = 2;
            this.cmbGrouping.SelectedIndexChanged += new System.EventHandler(this.cmbGrouping_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 1;
            this.label1.Tag = "Group by:";
            this.label1.Text = "Grouping";
            // 
            // tree
            // 
            this.tree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tree.TALNENIX_ExpandOnClick = true;
            this.tree.TALNENIX_ShowCheckBox = true;
            this.tree.TALNENIX_ShowCheckButtons = true;
            this.tree.TALNENIX_ShowCheckSelectedButton = false;
            this.tree.TALNENIX_ShowExpandSelected = true;
            this.tree.TALNENIX_ShowFilterButton = false;
            this.tree.TALNENIX_ShowFilterTextBox = true;
            this.tree.Location = new System.Drawing.Point(3, 51);
            this.tree.Name = "tree";
            this.tree.Size = new System.Drawing.Size(439, 453);
            this.tree.TabIndex = 0;
            // 
            // btnIsolate
            // 
            this.btnIsolate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnIsolate.Image = global::Altavan.RevitXT.Properties.Resources.isolate_16;
            this.btnIsolate.Location = new System.Drawing.Point(73, 511);
            this.btnIsolate.Name = "btnIsolate";
            this.btnIsolate.Size = new System.Drawing.Size(27, 23);
            this.btnIsolate.TabIndex = 6;
            this.btnIsolate.Tag = "";
            this.btnIsolate.UseVisualStyleBackColor = true;
            this.btnIsolate.Visible = false;
            this.btnIsolate.Click += new System.EventHandler(this.btnIsolate_Click);
            // 
            // btnZoomTo
            // 
            this.btnZoomTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnZoomTo.Image = global::Altavan.RevitXT.Properties.Resources.zoomto_16;
            this.btnZoomTo.Location = new System.Drawing.Point(40, 511);
            this.btnZoomTo.Name = "btnZoomTo";
            this.btnZoomTo.Size = new System.Drawing.Size(27, 23);
            this.btnZoomTo.TabIndex = 7;
            this.btnZoomTo.Tag = "";
            this.btnZoomTo.UseVisualStyleBackColor = true;
            this.btnZoomTo.Click += new System.EventHandler(this.btnZoomTo_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRefresh.Image = global::Altavan.RevitXT.Properties.Resources.refresh_16;
            this.btnRefresh.Location = new System.Drawing.Point(7, 511);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(27, 23);
            this.btnRefresh.TabIndex = 8;
            this.btnRefresh.Tag = "";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnResetPaint
            // 
            this.btnResetPaint.Image = global::Altavan.RevitXT.Properties.Resources.paint_revert_16;
            this.btnResetPaint.Location = new System.Drawing.Point(264, 513);
            this.btnResetPaint.Name = "btnResetPaint";
            this.btnResetPaint.Size = new System.Drawing.Size(27, 23);
            this.btnResetPaint.TabIndex = 9;
            this.btnResetPaint.UseVisualStyleBackColor = true;
            this.btnResetPaint.Visible = false;
            this.btnResetPaint.Click += new System.EventHandler(this.btnResetPaint_Click);
            // 
            // clrBox
            // 
            this.clrBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.clrBox.ForeColor = System.Drawing.Color.Black;
            this.clrBox.Location = new System.Drawing.Point(139, 514);
            this.clrBox.Name = "clrBox";
            this.clrBox.Size = new System.Drawing.Size(86, 20);
            this.clrBox.TabIndex = 10;
            this.clrBox.Text = "radColorBox1";
            this.clrBox.Value = System.Drawing.Color.Lime;
            this.clrBox.Visible = false;
            this.clrBox.ValueChanged += new System.EventHandler(this.clrBox_ValueChanged);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReset.Image = global::Altavan.RevitXT.Properties.Resources.isolate_revert_16;
            this.btnReset.Location = new System.Drawing.Point(106, 511);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(27, 23);
            this.btnReset.TabIndex = 11;
            this.btnReset.Tag = "";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Visible = false;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // ModelessForm
            // 
            this.AcceptButton = this.btnExit;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 537);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.clrBox);
            this.Controls.Add(this.btnResetPaint);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnZoomTo);
            this.Controls.Add(this.btnIsolate);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnPaint);
            this.Controls.Add(this.btnExit);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModelessForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "Filter";
            this.Text = "Filter Tool";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ModelessForm_FormClosing);
            this.Load += new System.EventHandler(this.ModelessForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clrBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnPaint;
        private System.Windows.Forms.GroupBox groupBox1;
        private Altavan.Library.Components.TreeViewToolbar tree;
        private System.Windows.Forms.ComboBox cmbGrouping;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnIsolate;
        private System.Windows.Forms.Button btnZoomTo;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnResetPaint;
        private Telerik.WinControls.UI.RadColorBox clrBox;
        private System.Windows.Forms.Button btnReset;
    }
}
