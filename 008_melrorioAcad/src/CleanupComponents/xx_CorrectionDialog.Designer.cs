namespace melrorio.Acad.CleanupComponents
{
    partial class xx_CorrectionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Designer Code

        private void InitializeComponent()
        {
            this.textBoxCorrection = new System.Windows.Forms.TextBox();
            this.buttonFix = new System.Windows.Forms.Button();
            this.buttonFixAll = new System.Windows.Forms.Button();
            this.buttonIgoreAll = new System.Windows.Forms.Button();
            this.buttonIgnore = new System.Windows.Forms.Button();
            this.buttonShowToggle = new System.Windows.Forms.Button();
            this.buttonZoom = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxCorrection
            // 
            this.textBoxCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCorrection.Location = new System.Drawing.Point(22, 24);
            this.textBoxCorrection.Multiline = true;
            this.textBoxCorrection.Name = "textBoxCorrection";
            this.textBoxCorrection.Size = new System.Drawing.Size(453, 53);
            this.textBoxCorrection.TabIndex = 2;
            // 
            // buttonFix
            // 
            this.buttonFix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonFix.Enabled = false;
            this.buttonFix.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFix.Location = new System.Drawing.Point(366, 94);
            this.buttonFix.Name = "buttonFix";
            this.buttonFix.Size = new System.Drawing.Size(109, 26);
            this.buttonFix.TabIndex = 3;
            this.buttonFix.Text = "Fix";
            this.buttonFix.UseVisualStyleBackColor = true;
            this.buttonFix.Click += new System.EventHandler(this.buttonFix_Click);
            // 
            // buttonFixAll
            // 
            this.buttonFixAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonFixAll.Enabled = false;
            this.buttonFixAll.Location = new System.Drawing.Point(366, 126);
            this.buttonFixAll.Name = "buttonFixAll";
            this.buttonFixAll.Size = new System.Drawing.Size(109, 26);
            this.buttonFixAll.TabIndex = 4;
            this.buttonFixAll.Text = "Fix All";
            this.buttonFixAll.UseVisualStyleBackColor = true;
            this.buttonFixAll.Click += new System.EventHandler(this.buttonFixAll_Click);
            // 
            // buttonIgoreAll
            // 
            this.buttonIgoreAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonIgoreAll.Enabled = false;
            this.buttonIgoreAll.Location = new System.Drawing.Point(251, 126);
            this.buttonIgoreAll.Name = "buttonIgoreAll";
            this.buttonIgoreAll.Size = new System.Drawing.Size(109, 26);
            this.buttonIgoreAll.TabIndex = 6;
            this.buttonIgoreAll.Text = "Ignore All";
            this.buttonIgoreAll.UseVisualStyleBackColor = true;
            this.buttonIgoreAll.Click += new System.EventHandler(this.buttonIgoreAll_Click);
            // 
            // buttonIgnore
            // 
            this.buttonIgnore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonIgnore.Enabled = false;
            this.buttonIgnore.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonIgnore.Location = new System.Drawing.Point(251, 94);
            this.buttonIgnore.Name = "buttonIgnore";
            this.buttonIgnore.Size = new System.Drawing.Size(109, 26);
            this.buttonIgnore.TabIndex = 5;
            this.buttonIgnore.Text = "Ignore";
            this.buttonIgnore.UseVisualStyleBackColor = true;
            this.buttonIgnore.Click += new System.EventHandler(this.buttonIgnore_Click);
            // 
            // buttonShowToggle
            // 
            this.buttonShowToggle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonShowToggle.Enabled = false;
            this.buttonShowToggle.Location = new System.Drawing.Point(22, 126);
            this.buttonShowToggle.Name = "buttonShowToggle";
            this.buttonShowToggle.Size = new System.Drawing.Size(145, 26);
            this.buttonShowToggle.TabIndex = 7;
            this.buttonShowToggle.Text = "Show Original";
            this.buttonShowToggle.UseVisualStyleBackColor = true;
            this.buttonShowToggle.Click += new System.EventHandler(this.buttonShowToggle_Click);
            // 
            // buttonZoom
            // 
            this.buttonZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonZoom.Enabled = false;
            this.buttonZoom.Location = new System.Drawing.Point(22, 94);
            this.buttonZoom.Name = "buttonZoom";
            this.buttonZoom.Size = new System.Drawing.Size(145, 26);
            this.buttonZoom.TabIndex = 8;
            this.buttonZoom.Text = "Zoom";
            this.buttonZoom.UseVisualStyleBackColor = true;
            this.buttonZoom.Click += new System.EventHandler(this.buttonZoom_Click);
            // 
            // CorrectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(496, 168);
            this.Controls.Add(this.buttonZoom);
            this.Controls.Add(this.buttonShowToggle);
            this.Controls.Add(this.buttonIgoreAll);
            this.Controls.Add(this.buttonIgnore);
            this.Controls.Add(this.buttonFixAll);
            this.Controls.Add(this.buttonFix);
            this.Controls.Add(this.textBoxCorrection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CorrectionDialog";
            this.ShowIcon = false;
            this.Text = "CorrectionDialog";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox textBoxCorrection;
        private System.Windows.Forms.Button buttonFix;
        private System.Windows.Forms.Button buttonFixAll;
        private System.Windows.Forms.Button buttonIgoreAll;
        private System.Windows.Forms.Button buttonIgnore;
        private System.Windows.Forms.Button buttonShowToggle;
        private System.Windows.Forms.Button buttonZoom;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

 
    }
}
