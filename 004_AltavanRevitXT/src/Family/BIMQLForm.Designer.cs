namespace Altavan.RevitXT.Family
{
    public partial class BIMQLForm
    {
        private System.ComponentModel.IContainer components;
        private Altavan.Library.Components.ThreeStateTreeView TreeView;
        private SpreadsheetGear.Windows.Forms.WorkbookView xlsInst;
        private DevComponents.DotNetBar.StyleManager styleManager1;
        private Telerik.WinControls.UI.RadRibbonBar radRibbonBar1;
        private Telerik.WinControls.UI.RibbonTab ribbonTab1;
        private Telerik.WinControls.UI.RadRibbonBarGroup radRibbonBarGroup1;
        private Telerik.WinControls.UI.RadButtonElement radBtnCategory;
        private Telerik.WinControls.UI.RadButtonElement radBtnRefresh;
        private Telerik.WinControls.UI.RadRibbonBarGroup radRibbonBarGroup2;
        private Telerik.WinControls.UI.RadRibbonBarGroup radRibbonBarGroup3;
        private Telerik.WinControls.UI.RadButtonElement radBtnSave;
        private Telerik.WinControls.UI.RadButtonElement radBtnOpen;
        private Telerik.WinControls.UI.RadButtonElement radBtnSelectClose;
        private Telerik.WinControls.UI.RadButtonElement radBtnClose;
        private Altavan.Library.Components.AutoCompleteTextBox txtBIMQL;
        private Telerik.WinControls.Themes.Office2010SilverTheme office2010SilverTheme1;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadRibbonBarGroup radRibbonBarGroup4;
        private Telerik.WinControls.UI.RadDropDownButtonElement radBtnFormat;
        private Telerik.WinControls.UI.RadMenuItem mnuText;
        private Telerik.WinControls.UI.RadMenuItem mnuGeneral;
        private Telerik.WinControls.UI.RadMenuItem mnuOpen;
        private Telerik.WinControls.UI.RadMenuItem mnuSave;
        private Telerik.WinControls.UI.RadSplitButtonElement radBtnApply;
        private Telerik.WinControls.UI.RadMenuItem mnuApply;
        private Telerik.WinControls.UI.RadMenuItem mnuApplyLocation;
        private Telerik.WinControls.UI.RadSplitButtonElement btnApplyClose;
        private Telerik.WinControls.UI.RadMenuItem mnuApplyClose;
        private Telerik.WinControls.UI.RadMenuItem mnuApplyCloseLocation;
        private Telerik.WinControls.UI.RadDropDownButtonElement radBtnPresets;
        private Telerik.WinControls.UI.RadMenuItem mnuSavePreset;
        private Telerik.WinControls.UI.RadMenuSeparatorItem radMenuSeparatorItem1;
        private Telerik.WinControls.UI.RadMenuItem mnuDeletePresets;
        private Telerik.WinControls.UI.RadMenuItem mnuExportPresets;
        private Telerik.WinControls.UI.RadMenuItem mnuImportPresets;
        private Telerik.WinControls.UI.RadDropDownButtonElement radBtnSchedules;
        private Telerik.WinControls.UI.RadButtonElement radButtonElement1;
        private Telerik.WinControls.UI.RadButtonElement radButtonElement2;
        private Telerik.WinControls.UI.RadButtonElement radBtnMoveLeft;
        private Telerik.WinControls.UI.RadButtonElement radBtnMoveRight;
        private Telerik.WinControls.UI.RadRibbonBarButtonGroup radRibbonBarButtonGroup1;
        private Telerik.WinControls.UI.RadRibbonBarButtonGroup radRibbonBarButtonGroup2;
        private Telerik.WinControls.UI.RadButtonElement radBtnFind;
        private Telerik.WinControls.UI.RadRibbonBarButtonGroup radRibbonBarButtonGroup3;
        private Telerik.WinControls.UI.RadRibbonBarButtonGroup radRibbonBarButtonGroup4;
        private Telerik.WinControls.UI.RadButtonElement radBtnFindReplace;
        private Telerik.WinControls.UI.RadMenuItem mnuScheduleCategory;
        private Telerik.WinControls.UI.RadMenuSeparatorItem radMenuSeparatorItem2;
        private Telerik.WinControls.UI.RadMenuItem mnuScheduleAll;

        /// <summary>
        /// The controls the form's code uses: the ribbon with its groups, buttons and menus, the
        /// query box and the sheet.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.radRibbonBar1 = new Telerik.WinControls.UI.RadRibbonBar();
            this.ribbonTab1 = new Telerik.WinControls.UI.RibbonTab();
            this.radRibbonBarGroup1 = new Telerik.WinControls.UI.RadRibbonBarGroup();
            this.radRibbonBarGroup2 = new Telerik.WinControls.UI.RadRibbonBarGroup();
            this.radRibbonBarGroup3 = new Telerik.WinControls.UI.RadRibbonBarGroup();
            this.radRibbonBarGroup4 = new Telerik.WinControls.UI.RadRibbonBarGroup();
            this.radBtnCategory = new Telerik.WinControls.UI.RadButtonElement();
            this.radBtnRefresh = new Telerik.WinControls.UI.RadButtonElement();
            this.radBtnPresets = new Telerik.WinControls.UI.RadDropDownButtonElement();
            this.mnuSavePreset = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuDeletePresets = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuExportPresets = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuImportPresets = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem1 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.radBtnSchedules = new Telerik.WinControls.UI.RadDropDownButtonElement();
            this.mnuScheduleCategory = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem2 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.mnuScheduleAll = new Telerik.WinControls.UI.RadMenuItem();
            this.radBtnFormat = new Telerik.WinControls.UI.RadDropDownButtonElement();
            this.mnuText = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuGeneral = new Telerik.WinControls.UI.RadMenuItem();
            this.radBtnMoveLeft = new Telerik.WinControls.UI.RadButtonElement();
            this.radBtnMoveRight = new Telerik.WinControls.UI.RadButtonElement();
            this.radBtnFind = new Telerik.WinControls.UI.RadButtonElement();
            this.radBtnFindReplace = new Telerik.WinControls.UI.RadButtonElement();
            this.radBtnSave = new Telerik.WinControls.UI.RadButtonElement();
            this.radBtnOpen = new Telerik.WinControls.UI.RadButtonElement();
            this.radBtnApply = new Telerik.WinControls.UI.RadSplitButtonElement();
            this.mnuApply = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuApplyLocation = new Telerik.WinControls.UI.RadMenuItem();
            this.btnApplyClose = new Telerik.WinControls.UI.RadSplitButtonElement();
            this.mnuApplyClose = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuApplyCloseLocation = new Telerik.WinControls.UI.RadMenuItem();
            this.radBtnSelectClose = new Telerik.WinControls.UI.RadButtonElement();
            this.radBtnClose = new Telerik.WinControls.UI.RadButtonElement();
            this.mnuOpen = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuSave = new Telerik.WinControls.UI.RadMenuItem();
            this.txtBIMQL = new Altavan.Library.Components.AutoCompleteTextBox();
            this.xlsInst = new SpreadsheetGear.Windows.Forms.WorkbookView();
            this.SuspendLayout();
            // 
            // radRibbonBar1
            // 
            this.radRibbonBar1.CommandTabs.AddRange(new Telerik.WinControls.RadItem[] { this.ribbonTab1 });
            this.radRibbonBar1.StartMenuItems.AddRange(new Telerik.WinControls.RadItem[] { this.mnuOpen, this.mnuSave });
            this.radRibbonBar1.Name = "radRibbonBar1";
            this.radRibbonBar1.TabIndex = 0;
            // 
            // ribbonTab1
            // 
            this.ribbonTab1.Items.AddRange(new Telerik.WinControls.RadItem[] { this.radRibbonBarGroup1, this.radRibbonBarGroup2, this.radRibbonBarGroup3, this.radRibbonBarGroup4 });
            this.ribbonTab1.Name = "ribbonTab1";
            this.ribbonTab1.Tag = "BIM Query";
            this.ribbonTab1.Text = "BIM Query";
            // 
            // radRibbonBarGroup1
            // 
            this.radRibbonBarGroup1.Items.AddRange(new Telerik.WinControls.RadItem[] { this.radBtnCategory, this.radBtnRefresh, this.radBtnPresets, this.radBtnSchedules });
            this.radRibbonBarGroup1.Name = "radRibbonBarGroup1";
            this.radRibbonBarGroup1.Tag = "Query";
            this.radRibbonBarGroup1.Text = "Query";
            this.radBtnCategory.Name = "radBtnCategory";
            this.radBtnCategory.Tag = "Categories";
            this.radBtnCategory.Text = "Categories";
            this.radBtnCategory.Click += new System.EventHandler(this.butCategoryInst_Click);
            this.radBtnRefresh.Name = "radBtnRefresh";
            this.radBtnRefresh.Tag = "Refresh";
            this.radBtnRefresh.Text = "Refresh";
            this.radBtnRefresh.Click += new System.EventHandler(this.butRefreshInst_Click);
            // The first five items of the presets menu are fixed; the saved presets follow them.
            this.radBtnPresets.Items.AddRange(new Telerik.WinControls.RadItem[] { this.mnuSavePreset, this.mnuDeletePresets, this.mnuExportPresets, this.mnuImportPresets, this.radMenuSeparatorItem1 });
            this.radBtnPresets.Name = "radBtnPresets";
            this.radBtnPresets.Tag = "Presets";
            this.radBtnPresets.Text = "Presets";
            this.mnuSavePreset.Name = "mnuSavePreset";
            this.mnuSavePreset.Tag = "Save Preset";
            this.mnuSavePreset.Text = "Save Preset";
            this.mnuSavePreset.Click += new System.EventHandler(this.mnuSavePreset_Click);
            this.mnuDeletePresets.Name = "mnuDeletePresets";
            this.mnuDeletePresets.Tag = "Delete Presets";
            this.mnuDeletePresets.Text = "Delete Presets";
            this.mnuDeletePresets.Click += new System.EventHandler(this.mnuDeletePreset_Click);
            this.mnuExportPresets.Name = "mnuExportPresets";
            this.mnuExportPresets.Tag = "Export Presets";
            this.mnuExportPresets.Text = "Export Presets";
            this.mnuExportPresets.Click += new System.EventHandler(this.mnuExportPresets_Click);
            this.mnuImportPresets.Name = "mnuImportPresets";
            this.mnuImportPresets.Tag = "Import Presets";
            this.mnuImportPresets.Text = "Import Presets";
            this.mnuImportPresets.Click += new System.EventHandler(this.mnuImportPresets_Click);
            this.radMenuSeparatorItem1.Name = "radMenuSeparatorItem1";
            // The schedules follow the fixed items; only they have a query in Tag.
            this.radBtnSchedules.Items.AddRange(new Telerik.WinControls.RadItem[] { this.mnuScheduleCategory, this.radMenuSeparatorItem2, this.mnuScheduleAll });
            this.radBtnSchedules.Name = "radBtnSchedules";
            this.radBtnSchedules.Tag = "Schedules";
            this.radBtnSchedules.Text = "Schedules";
            this.mnuScheduleCategory.Name = "mnuScheduleCategory";
            this.mnuScheduleCategory.Text = "Categories";
            this.mnuScheduleCategory.Click += new System.EventHandler(this.mnuScheduleCategory_Click);
            this.radMenuSeparatorItem2.Name = "radMenuSeparatorItem2";
            this.mnuScheduleAll.Name = "mnuScheduleAll";
            this.mnuScheduleAll.Text = "All Schedules";
            this.mnuScheduleAll.Click += new System.EventHandler(this.mnuScheduleAll_Click);
            // 
            // radRibbonBarGroup2
            // 
            this.radRibbonBarGroup2.Items.AddRange(new Telerik.WinControls.RadItem[] { this.radBtnFormat, this.radBtnMoveLeft, this.radBtnMoveRight, this.radBtnFind, this.radBtnFindReplace });
            this.radRibbonBarGroup2.Name = "radRibbonBarGroup2";
            this.radRibbonBarGroup2.Tag = "Sheet";
            this.radRibbonBarGroup2.Text = "Sheet";
            this.radBtnFormat.Items.AddRange(new Telerik.WinControls.RadItem[] { this.mnuText, this.mnuGeneral });
            this.radBtnFormat.Name = "radBtnFormat";
            this.radBtnFormat.Tag = "Format";
            this.radBtnFormat.Text = "Format";
            this.mnuText.Name = "mnuText";
            this.mnuText.Tag = "Text";
            this.mnuText.Text = "Text";
            this.mnuText.Click += new System.EventHandler(this.mnuText_Click);
            this.mnuGeneral.Name = "mnuGeneral";
            this.mnuGeneral.Tag = "General";
            this.mnuGeneral.Text = "General";
            this.mnuGeneral.Click += new System.EventHandler(this.mnuGeneral_Click);
            this.radBtnMoveLeft.Name = "radBtnMoveLeft";
            this.radBtnMoveLeft.Tag = "Move Left";
            this.radBtnMoveLeft.Text = "Move Left";
            this.radBtnMoveLeft.Click += new System.EventHandler(this.radBtnMoveLeft_Click);
            this.radBtnMoveRight.Name = "radBtnMoveRight";
            this.radBtnMoveRight.Tag = "Move Right";
            this.radBtnMoveRight.Text = "Move Right";
            this.radBtnMoveRight.Click += new System.EventHandler(this.radBtnMoveRight_Click);
            this.radBtnFind.Name = "radBtnFind";
            this.radBtnFind.Tag = "Find";
            this.radBtnFind.Text = "Find";
            this.radBtnFind.Click += new System.EventHandler(this.radBtnFind_Click);
            this.radBtnFindReplace.Name = "radBtnFindReplace";
            this.radBtnFindReplace.Tag = "Replace";
            this.radBtnFindReplace.Text = "Replace";
            this.radBtnFindReplace.Click += new System.EventHandler(this.radBtnFindReplace_Click);
            // 
            // radRibbonBarGroup3
            // 
            this.radRibbonBarGroup3.Items.AddRange(new Telerik.WinControls.RadItem[] { this.radBtnSave, this.radBtnOpen });
            this.radRibbonBarGroup3.Name = "radRibbonBarGroup3";
            this.radRibbonBarGroup3.Tag = "Excel";
            this.radRibbonBarGroup3.Text = "Excel";
            this.radBtnSave.Name = "radBtnSave";
            this.radBtnSave.Tag = "Save";
            this.radBtnSave.Text = "Save";
            this.radBtnSave.Click += new System.EventHandler(this.butSaveInst_Click);
            this.radBtnOpen.Name = "radBtnOpen";
            this.radBtnOpen.Tag = "Open";
            this.radBtnOpen.Text = "Open";
            this.radBtnOpen.Click += new System.EventHandler(this.butOpenInst_Click);
            this.mnuOpen.Name = "mnuOpen";
            this.mnuOpen.Tag = "Open";
            this.mnuOpen.Text = "Open";
            this.mnuOpen.Click += new System.EventHandler(this.butOpenInst_Click);
            this.mnuSave.Name = "mnuSave";
            this.mnuSave.Tag = "Save";
            this.mnuSave.Text = "Save";
            this.mnuSave.Click += new System.EventHandler(this.butSaveInst_Click);
            // 
            // radRibbonBarGroup4
            // 
            this.radRibbonBarGroup4.Items.AddRange(new Telerik.WinControls.RadItem[] { this.radBtnApply, this.btnApplyClose, this.radBtnSelectClose, this.radBtnClose });
            this.radRibbonBarGroup4.Name = "radRibbonBarGroup4";
            this.radRibbonBarGroup4.Tag = "Model";
            this.radRibbonBarGroup4.Text = "Model";
            this.radBtnApply.Items.AddRange(new Telerik.WinControls.RadItem[] { this.mnuApply, this.mnuApplyLocation });
            this.radBtnApply.Name = "radBtnApply";
            this.radBtnApply.Tag = "Apply";
            this.radBtnApply.Text = "Apply";
            this.mnuApply.Name = "mnuApply";
            this.mnuApply.Tag = "Apply";
            this.mnuApply.Text = "Apply";
            this.mnuApply.Click += new System.EventHandler(this.mnuApply_Click);
            this.mnuApplyLocation.Name = "mnuApplyLocation";
            this.mnuApplyLocation.Tag = "Apply with Location";
            this.mnuApplyLocation.Text = "Apply with Location";
            this.mnuApplyLocation.Click += new System.EventHandler(this.mnuApplyLocation_Click);
            this.btnApplyClose.Items.AddRange(new Telerik.WinControls.RadItem[] { this.mnuApplyClose, this.mnuApplyCloseLocation });
            this.btnApplyClose.Name = "btnApplyClose";
            this.btnApplyClose.Tag = "Apply + Close";
            this.btnApplyClose.Text = "Apply + Close";
            this.mnuApplyClose.Name = "mnuApplyClose";
            this.mnuApplyClose.Tag = "Apply + Close";
            this.mnuApplyClose.Text = "Apply + Close";
            this.mnuApplyClose.Click += new System.EventHandler(this.mnuApplyClose_Click);
            this.mnuApplyCloseLocation.Name = "mnuApplyCloseLocation";
            this.mnuApplyCloseLocation.Tag = "Apply with Location + Close";
            this.mnuApplyCloseLocation.Text = "Apply with Location + Close";
            this.mnuApplyCloseLocation.Click += new System.EventHandler(this.mnuApplyCloseLocation_Click);
            this.radBtnSelectClose.Name = "radBtnSelectClose";
            this.radBtnSelectClose.Tag = "Select + Close";
            this.radBtnSelectClose.Text = "Select + Close";
            this.radBtnSelectClose.Click += new System.EventHandler(this.radBtnSelectClose_Click);
            this.radBtnClose.Name = "radBtnClose";
            this.radBtnClose.Tag = "Close";
            this.radBtnClose.Text = "Close";
            this.radBtnClose.Click += new System.EventHandler(this.radBtnClose_Click);
            // 
            // txtBIMQL
            // 
            this.txtBIMQL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBIMQL.Location = new System.Drawing.Point(12, 118);
            this.txtBIMQL.Name = "txtBIMQL";
            this.txtBIMQL.Size = new System.Drawing.Size(1216, 20);
            this.txtBIMQL.TabIndex = 1;
            // 
            // xlsInst
            // 
            this.xlsInst.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.xlsInst.Location = new System.Drawing.Point(12, 146);
            this.xlsInst.Name = "xlsInst";
            this.xlsInst.Size = new System.Drawing.Size(1216, 544);
            this.xlsInst.TabIndex = 2;
            // 
            // BIMQLForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1240, 700);
            this.Controls.Add(this.xlsInst);
            this.Controls.Add(this.txtBIMQL);
            this.Controls.Add(this.radRibbonBar1);
            this.Name = "BIMQLForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "BIM Query";
            this.Text = "BIM Query";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BIMQLForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BIMQLForm_FormClosed);
            this.Load += new System.EventHandler(this.BIMQLForm_Load);
            this.Shown += new System.EventHandler(this.BIMQLForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
