using System.Windows.Forms;
using Altavan.Library;

namespace Altavan.RevitXT.Annotation
{
    partial class MaterialLegendForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Button btnCancel;
        private Button btnOK;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        public System.Windows.Forms.ComboBox cmbView;
        public System.Windows.Forms.ComboBox cmbScale;
        public System.Windows.Forms.ComboBox cmbHeaderTextStyle;
        public Altavan.RevitXT.Library.Components.UnitTextBoxX txtDistanceBetweenRows;
        public TextBox txtHeaderText;
        private GroupBox grpPatterns;
        private TableLayoutPanel tblLayoutPanel;
        private GroupBox groupBox1;
        private ListBox lstAvailable;
        private TableLayoutPanel tblLayoutListboxes;
        private Altavan.Library.Components.SortedListBox lstLegend;
        private Panel panel1;
        private Button btnRemove;
        private Button btnAdd;
        private Panel panel2;
        private Label lblAvailPatterns;
        private Label lblLegendPatterns;
        private Button btnMoveDown;
        private Button btnMoveUp;
        public ComboBox cmbLabelTextStyle;
        private Label lblLabelTextStyle;
        private CheckBox chkIncludeSurfacePattern;
        private CheckBox chkIncludeUnplaced;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            btnCancel = new Button();
            btnOK = new Button();
            cmbView = new System.Windows.Forms.ComboBox();
            cmbScale = new System.Windows.Forms.ComboBox();
            cmbHeaderTextStyle = new System.Windows.Forms.ComboBox();
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            txtHeaderText = new TextBox();
            grpPatterns = new GroupBox();
            tblLayoutListboxes = new TableLayoutPanel();
            lstLegend = new Altavan.Library.Components.SortedListBox();
            panel1 = new Panel();
            btnRemove = new Button();
            btnAdd = new Button();
            lstAvailable = new ListBox();
            panel2 = new Panel();
            btnMoveDown = new Button();
            btnMoveUp = new Button();
            lblAvailPatterns = new Label();
            lblLegendPatterns = new Label();
            groupBox1 = new GroupBox();
            tblLayoutPanel = new TableLayoutPanel();
            chkIncludeUnplaced = new CheckBox();
            cmbLabelTextStyle = new ComboBox();
            lblLabelTextStyle = new Label();
            txtDistanceBetweenRows = new Altavan.RevitXT.Library.Components.UnitTextBoxX();
            chkIncludeSurfacePattern = new CheckBox();
            grpPatterns.SuspendLayout();
            tblLayoutListboxes.SuspendLayout();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            groupBox1.SuspendLayout();
            tblLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(456, 536);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 101;
            btnCancel.Tag = "Cancel";
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(375, 536);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 100;
            btnOK.Tag = "OK";
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // cmbView
            // 
            cmbView.Anchor = AnchorStyles.Left;
            cmbView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbView.FormattingEnabled = true;
            cmbView.Location = new System.Drawing.Point(261, 3);
            cmbView.Name = "cmbView";
            cmbView.Size = new System.Drawing.Size(187, 21);
            cmbView.TabIndex = 2001;
            // 
            // cmbScale
            // 
            cmbScale.Anchor = AnchorStyles.Left;
            cmbScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbScale.Enabled = false;
            cmbScale.FormattingEnabled = true;
            cmbScale.Items.AddRange(new object[] { "1 : 1", "1 : 2", "1 : 5", "1 : 10", "1 : 20", "1 : 50", "1 : 100", "1 : 200", "1 : 500", "1 : 1000", "1 : 2000", "1 : 5000" });
            cmbScale.Location = new System.Drawing.Point(261, 30);
            cmbScale.Name = "cmbScale";
            cmbScale.Size = new System.Drawing.Size(187, 21);
            cmbScale.TabIndex = 2002;
            // 
            // cmbHeaderTextStyle
            // 
            cmbHeaderTextStyle.Anchor = AnchorStyles.Left;
            cmbHeaderTextStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbHeaderTextStyle.FormattingEnabled = true;
            cmbHeaderTextStyle.Location = new System.Drawing.Point(261, 83);
            cmbHeaderTextStyle.Name = "cmbHeaderTextStyle";
            cmbHeaderTextStyle.Size = new System.Drawing.Size(187, 21);
            cmbHeaderTextStyle.TabIndex = 2004;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(222, 7);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(33, 13);
            label1.TabIndex = 8;
            label1.Tag = "View:";
            label1.Text = "View:";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Right;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(218, 34);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(37, 13);
            label2.TabIndex = 9;
            label2.Tag = "Scale:";
            label2.Text = "Scale:";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Right;
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(190, 60);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(65, 13);
            label3.TabIndex = 10;
            label3.Tag = "Header text:";
            label3.Text = "Header text:";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            label4.Anchor = AnchorStyles.Right;
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(166, 87);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(89, 13);
            label4.TabIndex = 11;
            label4.Tag = "Header text style:";
            label4.Text = "Header text style:";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            label5.Anchor = AnchorStyles.Right;
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(134, 140);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(121, 13);
            label5.TabIndex = 12;
            label5.Tag = "Distance between rows:";
            label5.Text = "Distance between rows:";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtHeaderText
            // 
            txtHeaderText.Anchor = AnchorStyles.Left;
            txtHeaderText.Location = new System.Drawing.Point(261, 57);
            txtHeaderText.Name = "txtHeaderText";
            txtHeaderText.Size = new System.Drawing.Size(187, 20);
            txtHeaderText.TabIndex = 2003;
            // 
            // grpPatterns
            // 
            grpPatterns.Anchor =  AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            grpPatterns.Controls.Add(tblLayoutListboxes);
            grpPatterns.Location = new System.Drawing.Point(12, 241);
            grpPatterns.Name = "grpPatterns";
            grpPatterns.Size = new System.Drawing.Size(522, 285);
            grpPatterns.TabIndex = 17;
            grpPatterns.TabStop = false;
            grpPatterns.Tag = "Patterns";
            grpPatterns.Text = "Patterns";
            // 
            // tblLayoutListboxes
            // 
            tblLayoutListboxes.ColumnCount = 3;
            tblLayoutListboxes.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tblLayoutListboxes.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            tblLayoutListboxes.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tblLayoutListboxes.Controls.Add(lstLegend, 2, 1);
            tblLayoutListboxes.Controls.Add(panel1, 1, 1);
            tblLayoutListboxes.Controls.Add(lstAvailable, 0, 1);
            tblLayoutListboxes.Controls.Add(panel2, 2, 2);
            tblLayoutListboxes.Controls.Add(lblAvailPatterns, 0, 0);
            tblLayoutListboxes.Controls.Add(lblLegendPatterns, 2, 0);
            tblLayoutListboxes.Dock = System.Windows.Forms.DockStyle.Fill;
            tblLayoutListboxes.Location = new System.Drawing.Point(3, 16);
            tblLayoutListboxes.Name = "tblLayoutListboxes";
            tblLayoutListboxes.RowCount = 3;
            tblLayoutListboxes.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tblLayoutListboxes.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tblLayoutListboxes.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            tblLayoutListboxes.Size = new System.Drawing.Size(516, 266);
            tblLayoutListboxes.TabIndex = 3;
            // 
            // lstLegend
            // 
            lstLegend.Dock = System.Windows.Forms.DockStyle.Fill;
            lstLegend.Location = new System.Drawing.Point(311, 27);
            lstLegend.Name = "lstLegend";
            lstLegend.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            lstLegend.Size = new System.Drawing.Size(202, 200);
            lstLegend.Sorted = true;
            lstLegend.TabIndex = 2;
            lstLegend.SelectedIndexChanged += lstLegend_SelectedIndexChanged;
            // 
            // panel1
            // 
            panel1.Controls.Add(btnRemove);
            panel1.Controls.Add(btnAdd);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(211, 27);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(94, 200);
            panel1.TabIndex = 0;
            // 
            // btnRemove
            // 
            btnRemove.Location = new System.Drawing.Point(9, 109);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new System.Drawing.Size(75, 23);
            btnRemove.TabIndex = 1;
            btnRemove.Tag = "<-- Remove";
            btnRemove.Text = "<-- Remove";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += btnRemove_Click;
            // 
            // btnAdd
            // 
            btnAdd.Location = new System.Drawing.Point(9, 80);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new System.Drawing.Size(75, 23);
            btnAdd.TabIndex = 0;
            btnAdd.Tag = "Add -->";
            btnAdd.Text = "Add -->";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += btnAdd_Click;
            // 
            // lstAvailable
            // 
            lstAvailable.Dock = System.Windows.Forms.DockStyle.Fill;
            lstAvailable.Location = new System.Drawing.Point(3, 27);
            lstAvailable.Name = "lstAvailable";
            lstAvailable.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            lstAvailable.Size = new System.Drawing.Size(202, 200);
            lstAvailable.Sorted = true;
            lstAvailable.TabIndex = 0;
            // 
            // panel2
            // 
            panel2.Controls.Add(btnMoveDown);
            panel2.Controls.Add(btnMoveUp);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(311, 233);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(202, 30);
            panel2.TabIndex = 1;
            // 
            // btnMoveDown
            // 
            btnMoveDown.Location = new System.Drawing.Point(104, 4);
            btnMoveDown.Name = "btnMoveDown";
            btnMoveDown.Size = new System.Drawing.Size(95, 23);
            btnMoveDown.TabIndex = 2;
            btnMoveDown.Tag = "Move Down";
            btnMoveDown.Text = "Move Down";
            btnMoveDown.UseVisualStyleBackColor = true;
            btnMoveDown.Click += btnMoveDown_Click;
            // 
            // btnMoveUp
            // 
            btnMoveUp.Location = new System.Drawing.Point(3, 4);
            btnMoveUp.Name = "btnMoveUp";
            btnMoveUp.Size = new System.Drawing.Size(95, 23);
            btnMoveUp.TabIndex = 2;
            btnMoveUp.Tag = "Move Up";
            btnMoveUp.Text = "Move Up";
            btnMoveUp.UseVisualStyleBackColor = true;
            btnMoveUp.Click += btnMoveUp_Click;
            // 
            // lblAvailPatterns
            // 
            lblAvailPatterns.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblAvailPatterns.AutoSize = true;
            lblAvailPatterns.Location = new System.Drawing.Point(3, 11);
            lblAvailPatterns.Name = "lblAvailPatterns";
            lblAvailPatterns.Size = new System.Drawing.Size(92, 13);
            lblAvailPatterns.TabIndex = 3;
            lblAvailPatterns.Tag = "Available Patterns";
            lblAvailPatterns.Text = "Availabla Patterns";
            // 
            // lblLegendPatterns
            // 
            lblLegendPatterns.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblLegendPatterns.AutoSize = true;
            lblLegendPatterns.Location = new System.Drawing.Point(311, 11);
            lblLegendPatterns.Name = "lblLegendPatterns";
            lblLegendPatterns.Size = new System.Drawing.Size(85, 13);
            lblLegendPatterns.TabIndex = 4;
            lblLegendPatterns.Tag = "Legend Patterns";
            lblLegendPatterns.Text = "Legend Patterns";
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(tblLayoutPanel);
            groupBox1.Location = new System.Drawing.Point(12, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(522, 226);
            groupBox1.TabIndex = 18;
            groupBox1.TabStop = false;
            groupBox1.Tag = "Legend Settings";
            groupBox1.Text = "Legend Settings";
            // 
            // tblLayoutPanel
            // 
            tblLayoutPanel.ColumnCount = 2;
            tblLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tblLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tblLayoutPanel.Controls.Add(chkIncludeUnplaced, 1, 7);
            tblLayoutPanel.Controls.Add(cmbLabelTextStyle, 1, 4);
            tblLayoutPanel.Controls.Add(lblLabelTextStyle, 0, 4);
            tblLayoutPanel.Controls.Add(cmbHeaderTextStyle, 1, 3);
            tblLayoutPanel.Controls.Add(txtHeaderText, 1, 2);
            tblLayoutPanel.Controls.Add(cmbView, 1, 0);
            tblLayoutPanel.Controls.Add(label4, 0, 3);
            tblLayoutPanel.Controls.Add(cmbScale, 1, 1);
            tblLayoutPanel.Controls.Add(label1, 0, 0);
            tblLayoutPanel.Controls.Add(label3, 0, 2);
            tblLayoutPanel.Controls.Add(label2, 0, 1);
            tblLayoutPanel.Controls.Add(label5, 0, 5);
            tblLayoutPanel.Controls.Add(txtDistanceBetweenRows, 1, 5);
            tblLayoutPanel.Controls.Add(chkIncludeSurfacePattern, 1, 6);
            tblLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            tblLayoutPanel.Location = new System.Drawing.Point(3, 16);
            tblLayoutPanel.Name = "tblLayoutPanel";
            tblLayoutPanel.RowCount = 8;
            tblLayoutPanel.RowStyles.Add(new RowStyle());
            tblLayoutPanel.RowStyles.Add(new RowStyle());
            tblLayoutPanel.RowStyles.Add(new RowStyle());
            tblLayoutPanel.RowStyles.Add(new RowStyle());
            tblLayoutPanel.RowStyles.Add(new RowStyle());
            tblLayoutPanel.RowStyles.Add(new RowStyle());
            tblLayoutPanel.RowStyles.Add(new RowStyle());
            tblLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tblLayoutPanel.Size = new System.Drawing.Size(516, 207);
            tblLayoutPanel.TabIndex = 2008;
            // 
            // chkIncludeUnplaced
            // 
            chkIncludeUnplaced.AutoSize = true;
            chkIncludeUnplaced.Location = new System.Drawing.Point(261, 186);
            chkIncludeUnplaced.Name = "chkIncludeUnplaced";
            chkIncludeUnplaced.Size = new System.Drawing.Size(152, 17);
            chkIncludeUnplaced.TabIndex = 102;
            chkIncludeUnplaced.Tag = "Include unplaced materials";
            chkIncludeUnplaced.Text = "Include unplaced materials";
            chkIncludeUnplaced.UseVisualStyleBackColor = true;
            chkIncludeUnplaced.CheckedChanged += chkIncludeUnplaced_CheckedChanged;
            // 
            // cmbLabelTextStyle
            // 
            cmbLabelTextStyle.Anchor = AnchorStyles.Left;
            cmbLabelTextStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbLabelTextStyle.FormattingEnabled = true;
            cmbLabelTextStyle.Location = new System.Drawing.Point(261, 110);
            cmbLabelTextStyle.Name = "cmbLabelTextStyle";
            cmbLabelTextStyle.Size = new System.Drawing.Size(187, 21);
            cmbLabelTextStyle.TabIndex = 2005;
            // 
            // lblLabelTextStyle
            // 
            lblLabelTextStyle.Anchor = AnchorStyles.Right;
            lblLabelTextStyle.AutoSize = true;
            lblLabelTextStyle.Location = new System.Drawing.Point(175, 114);
            lblLabelTextStyle.Name = "lblLabelTextStyle";
            lblLabelTextStyle.Size = new System.Drawing.Size(80, 13);
            lblLabelTextStyle.TabIndex = 19;
            lblLabelTextStyle.Tag = "Label text style:";
            lblLabelTextStyle.Text = "Label text style:";
            lblLabelTextStyle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtDistanceBetweenRows
            // 
            txtDistanceBetweenRows.Anchor = AnchorStyles.Left;
            txtDistanceBetweenRows.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            txtDistanceBetweenRows.Border.Class = "TextBoxBorder";
            txtDistanceBetweenRows.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            txtDistanceBetweenRows.DisabledBackColor = System.Drawing.Color.White;
            txtDistanceBetweenRows.ForeColor = System.Drawing.Color.Black;
            txtDistanceBetweenRows.Location = new System.Drawing.Point(261, 137);
            txtDistanceBetweenRows.Name = "txtDistanceBetweenRows";
            txtDistanceBetweenRows.Size = new System.Drawing.Size(187, 20);
            txtDistanceBetweenRows.TabIndex = 2005;
            txtDistanceBetweenRows.Text = "0";
            txtDistanceBetweenRows.TextAlign = HorizontalAlignment.Right;
            // 
            // chkIncludeSurfacePattern
            // 
            chkIncludeSurfacePattern.Anchor = AnchorStyles.Left;
            chkIncludeSurfacePattern.AutoSize = true;
            chkIncludeSurfacePattern.Location = new System.Drawing.Point(261, 163);
            chkIncludeSurfacePattern.Name = "chkIncludeSurfacePattern";
            chkIncludeSurfacePattern.Size = new System.Drawing.Size(140, 17);
            chkIncludeSurfacePattern.TabIndex = 2007;
            chkIncludeSurfacePattern.Tag = "Include surface patterns";
            chkIncludeSurfacePattern.Text = "Include surface patterns";
            chkIncludeSurfacePattern.UseVisualStyleBackColor = true;
            chkIncludeSurfacePattern.CheckedChanged += chkIncludeSurfacePattern_CheckedChanged;
            // 
            // MaterialLegendForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(543, 571);
            Controls.Add(groupBox1);
            Controls.Add(grpPatterns);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MaterialLegendForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Material Legend Dialog";
            Text = "Material Legend Dialog";
            FormClosed += MaterialLegendForm_FormClosed;
            grpPatterns.ResumeLayout(false);
            tblLayoutListboxes.ResumeLayout(false);
            tblLayoutListboxes.PerformLayout();
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            tblLayoutPanel.ResumeLayout(false);
            tblLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
