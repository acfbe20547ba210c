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
