/*
 * Runs a SELECT … FROM query over the active Revit document, shows the result in a spreadsheet
 * view and writes edited cells back to the model. The query box, presets, schedule items and the
 * category picker all end in RefreshSQL. RefreshSQL fills the controller's category and parameter
 * lists and calls the Refresh methods, which build materials, types, instances, worksets or
 * schedule sheets in one workbook. ApplyInstances reads that workbook back and routes each sheet
 * by its name to an Apply method; that method compares cell text with the model, writes differing
 * cells and has the controller mark them green or red. The query sheets share one layout that both
 * directions depend on: row 0 GUID, row 1 group, row 2 parameter name, values from row 3 and the
 * element id in column 0. Spreadsheet work runs between GetLock and ReleaseLock on the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Components;
using Altavan.Library.Extensions;
using Altavan.Library.Forms;
using Altavan.Library.Utilities;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Family.Controllers;
using Altavan.RevitXT.Family.Models;
using Altavan.RevitXT.Properties;
using Telerik.WinControls.UI;
using Parameters = Altavan.RevitXT.Library.Parameters;
using Selection = Altavan.RevitXT.Library.Selection;
using Color = SpreadsheetGear.Colors;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using Level = Autodesk.Revit.DB.Level;
using File = System.IO.File;

namespace Altavan.RevitXT.Family
{
    [Obfuscation(Feature = "renaming",ApplyToMembers=true)]
    public partial class BIMQLForm : RadRibbonForm
    {
        private UIApplication _uiapp;
        private UIDocument _uidoc;
        private Document _doc;
        /// <summary>
        /// Holds the query state (selected categories and parameters), the presets model, the
        /// schedules, the materials and the log list that every Refresh and Apply method reads or
        /// fills.
        /// </summary>
        private BIMQLController _controller;
        /// <summary>
        /// Built on first need and then kept, so its category list and last choices survive between
        /// openings; RefreshSQL and GetCategories also read its Categories to resolve category
        /// names.
        /// </summary>
        private DataLinkCategoryForm _categoryForm;
        /// <summary>
        /// Becomes true once RefreshSchedule has read a ViewSchedule and is not reset anywhere in
        /// this form; from then on RefreshSQL asks before starting a new workbook for a schedule
        /// query.
        /// </summary>
        private bool _existingSchedule;
        /// <summary>
        /// The elements selected in Revit when the form opened; they feed the query over the
        /// localized Selection word, where RefreshElements groups them by category name.
        /// </summary>
        private List<Element> _selection;
        /// <summary>
        /// Localized sheet names filled in the constructor. The Refresh methods name sheets with
        /// them and ApplyInstances recognises sheet kinds by them, so both directions must see the
        /// same strings.
        /// </summary>
        private string _materialsConst = string.Empty;
        private string _worksetsConst = string.Empty;
        private string _typesConst = string.Empty;
        /// <summary>
        /// Formula source for the material drop-down list. RefreshMaterials sets it and
        /// ParameterCell reads it for material cells, so it stays empty until a materials sheet has
        /// been built.
        /// </summary>
        private string _materialValidationRange = string.Empty;
        private string _scheduleConst = string.Empty;

        /// <summary>
        /// Builds the form for the active document. It localizes the ribbon, snapshots the Revit
        /// selection and creates the controller. When something usable is selected it runs a
        /// Selection query at once, then loads presets and schedules into their menus.
        /// </summary>
        public BIMQLForm(UIApplication uiapp)
        {
            InitializeComponent();
            
            SizableForm.Instance.PlaceForm(this);
            FormBorderStyle = FormBorderStyle.Sizable;
            AutoScaleMode = AutoScaleMode.None;
            WindowHandle.FixDisplayScaling(this);
            ControlLocalizator.Localize(this); 
            Text = Locale._T(Tag.ToString());
            radRibbonBar1.Text = Locale._T(Tag.ToString());
            ribbonTab1.Localize();
            radBtnCategory.Localize();
            radBtnRefresh.Localize();
            radBtnPresets.Localize();
            mnuSavePreset.Localize();
            mnuDeletePresets.Localize();
            mnuImportPresets.Localize();
            mnuExportPresets.Localize();
            radBtnSchedules.Localize();
            radBtnFormat.Localize();
            radBtnMoveLeft.Localize();
            radBtnMoveRight.Localize();
            radBtnFind.Localize();
            radBtnFindReplace.Localize();
            mnuText.Localize();
            mnuGeneral.Localize();
            radBtnSave.Localize();
            radBtnOpen.Localize();
            radBtnApply.Localize();
            mnuApply.Localize();
            mnuApplyLocation.Localize();
            btnApplyClose.Localize();
            mnuApplyClose.Localize();
            mnuApplyCloseLocation.Localize();
            radBtnSelectClose.Localize();
            radBtnClose.Localize();
            radRibbonBarGroup1.Localize();
            radRibbonBarGroup2.Localize();
            radRibbonBarGroup3.Localize();
            radRibbonBarGroup4.Localize();
            mnuOpen.Localize();
            mnuSave.Localize();
            mnuText.Localize();

            SizableForm.Instance.PlaceForm(this);
            _uiapp = uiapp;
            _uidoc = _uiapp.ActiveUIDocument;
            // The selection is captured once here; later selection changes in Revit do not reach
            // this list.
            _selection = _uidoc.Selection.GetElements(_uidoc.Document).Cast<Element>().ToList();
            _controller = new BIMQLController(_uiapp);

            // A lone selected element without a category is dropped, so the form then opens
            // without the automatic Selection query below.
            if (_selection.Count == 1 && _selection[0].Category == null)
            {
                _selection.Clear();
            }

            _doc = _uidoc.Document;
            // These names must be set before any Refresh runs, since sheet names and the Apply
            // dispatch are built from them.
            _materialsConst = Locale._T("Materials");
            _worksetsConst = Locale._T("Worksets");
            _typesConst = Locale._T("Types");
            _scheduleConst = Locale._T("Schedule");

            TelerikUtilities.SetGlobalTheme();
            // The split buttons fire their default item on a plain click: Apply and Apply + Close,
            // both without location.
            radBtnApply.DefaultItem = mnuApply;
            btnApplyClose.DefaultItem = mnuApplyClose;
            // The sheet's own context menu is trimmed on every opening by
            // ContextMenuStrip_Opening.
            xlsInst.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
            txtBIMQL.KeyDown += txtSQL_KeyDown;
            // GetCategories creates the category form here already if it does not exist yet.
            txtBIMQL.Values = GetAutoCompleteValues();
            // Empty lists rather than null, so RefreshSQL and RefreshElements can read Count
            // straight away.
            _controller.SelectedInstanceCategories = new List<CategoryData2>();
            _controller.SelectedParameters = new List<DataLinkParameterModel>();

            // With a selection left, the query box gets SELECT * FROM plus the localized Selection
            // word, and RefreshSQL fills the sheets before the form is shown.
            if (_selection.Count > 0)
            {
                txtBIMQL.Text = "SELECT * FROM".AddSpace().ConcatWith(Locale._T("Selection"));
                RefreshSQL(null, null, false);
            }

            // Presets come from the controller's UI model and schedules from the controller
            // itself; each menu item carries its query text in Tag.
            LoadPresets();
            LoadSchedules();
        }

        private void BIMQLForm_Shown(object sender, EventArgs e)
        {
            // Stretches the sheet down to 10 pixels above the form's bottom edge, measured against
            // the form's outer Height.
            xlsInst.Height = Height - xlsInst.Top - 10;
            // The waiting dialog is closed only on the first showing in a session;
            // Session.BIMQueryInitialized then stays true for later openings.
            if (Session.BIMQueryInitialized == false)
            {
                WaitingDialog.CloseDialog();
                Session.BIMQueryInitialized = true;
            }
        }

        /// <summary>
        /// F5 in the query box runs the query without a forced refresh, the same as the Refresh
        /// button.
        /// </summary>
        private void txtSQL_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                RefreshSQL(sender,e,false);
            }
        }

        private void BIMQLForm_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// After closing, saves the form placement and the application settings, then lets the
        /// controller clean up.
        /// </summary>
        private void BIMQLForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            SizableForm.Instance.AddForm(this); 
            SizableForm.Instance.SaveSettings();
            Settings.Default.Save();
            _controller.Cleanup();
        }

        /// <summary>
        /// Placement is already stored while closing; FormClosed stores it again together with the
        /// settings.
        /// </summary>
        private void BIMQLForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            SizableForm.Instance.AddForm(this);
            SizableForm.Instance.SaveSettings();
        }

        #region ControlEvent

        private void mnuScheduleCategory_Click(object sender, EventArgs e)
        {
            SelectCategory();
        }

        private void butCategoryInst_Click(object sender, EventArgs e)
        {
            SelectCategory();
        }

        /// <summary>
        /// Lets the user pick categories and parameters and writes a matching query. For example,
        /// Mark and Comments with Walls and Doors give SELECT Mark,Comments FROM Walls,Doors, with
        /// the texts coming from GetPropertyString and CategoryNameProperty. Cancel or an empty
        /// category choice leaves the query box and the sheets untouched.
        /// </summary>
        private void SelectCategory()
        {
            if (_categoryForm == null)
            {
                _categoryForm = new DataLinkCategoryForm(_uiapp);
            }

            if (_categoryForm.ShowDialog() == DialogResult.OK)
            {
                // Assignment shares the dialog controller's list objects instead of copying them;
                // RefreshSQL later clears and refills these same lists.
                _controller.SelectedInstanceCategories = _categoryForm.Controller.SelectedCategories;
                _controller.SelectedParameters = _categoryForm.Controller.SelectedParameters;

                if (_controller.SelectedInstanceCategories.Count > 0)
                {
                    string c = string.Join(",",_controller.SelectedInstanceCategories.Select(i => i.CategoryNameProperty).ToArray());                    
                    string par = string.Join(",",_controller.SelectedParameters.Select(p => p.GetPropertyString()).ToArray());

                    txtBIMQL.Text = string.Format("{0} {1} {2} {3}","select".ToUpper(),par, "from".ToUpper(), c);
                    RefreshSQL(null,null,false);
                }
               
            }
        }

        private void butRefreshInst_Click(object sender, EventArgs e)
        {
            RefreshSQL(sender, e, false);
        }

        private void mnuApply_Click(object sender, EventArgs e)
        {
            ApplyInstances(applyLocation: false);
        }

        /// <summary>
        /// With location on, Location.X/Y/Z columns move elements instead of being treated as
        /// parameters; see ApplyInstance.
        /// </summary>
        private void mnuApplyLocation_Click(object sender, EventArgs e)
        {
            ApplyInstances(true);
        }

        private void mnuApplyClose_Click(object sender, EventArgs e)
        {
            ApplyInstances(applyLocation: false);
            Close();
        }

        private void mnuApplyCloseLocation_Click(object sender, EventArgs e)
        {
            ApplyInstances(true);
            Close();
        }

        /// <summary>
        /// Saves the shown workbook. The format follows the chosen extension: .xlsx as Open XML,
        /// any other as the binary Excel8 format.
        /// </summary>
        private void butSaveInst_Click(object sender, EventArgs e)
        {
            xlsInst.GetLock();
            try
            {
                var sfd = new SaveFileDialog();
                sfd.Filter = "Excel Workbook (*.xlsx)|*.xlsx|Excel 97-2007 Workbook (*.xls)|*.xls";
                sfd.Title = Locale._T("Save to Excel");
                sfd.AddExtension = true;
                sfd.OverwritePrompt = true;
                sfd.ShowDialog(this);

                // A cancelled dialog leaves FileName empty, so nothing is saved; when
                // IsFileReadOnlyMsg returns true the save is skipped as well.
                if (sfd.FileName.Length > 0 && !sfd.FileName.IsFileReadOnlyMsg())
                {
                    if (Path.GetExtension(sfd.FileName).IsEqualTo(".xlsx"))
                    {
                        xlsInst.ActiveWorkbook.SaveAs(sfd.FileName, SpreadsheetGear.FileFormat.OpenXMLWorkbook);
                    }
                    else
                    {
                        xlsInst.ActiveWorkbook.SaveAs(sfd.FileName, SpreadsheetGear.FileFormat.Excel8);
                    }
                }

            }
            finally
            {
                xlsInst.ReleaseLock();
            }

        }

        private void butOpenInst_Click(object sender, EventArgs e)
        {
            xlsInst.GetLock();
            try
            {
                var ofd = new OpenFileDialog();
                ofd.Filter = "Excel Workbook (*.xlsx;*.xls)|*.xlsx;*.xls";
                ofd.Title = Locale._T("Open Excel File");
                ofd.ShowDialog(this);

                if (ofd.FileName.Length > 0 && File.Exists(ofd.FileName))
                {
                    // The file opens in a new workbook set using the current culture and becomes
                    // the view's active workbook in place of the query result. Because
                    // ApplyInstances routes by sheet name and reads fixed rows and columns, such a
                    // workbook can be applied again as long as names and layout are kept.
                    var wbk = SpreadsheetGear.Factory.GetWorkbookSet(System.Globalization.CultureInfo.CurrentCulture).Workbooks.Open(ofd.FileName);
                    xlsInst.ActiveWorkbook = wbk;
                }

            }
            finally
            {
                xlsInst.ReleaseLock();
            }

        }

        /// <summary>
        /// Removes the last item of the sheet's context menu whenever its text contains
        /// SpreadsheetGear; the check runs on every opening.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (xlsInst.ContextMenuStrip.Items[xlsInst.ContextMenuStrip.Items.Count - 1].Text.Contains("SpreadsheetGear"))
            {
                xlsInst.ContextMenuStrip.Items.RemoveAt(xlsInst.ContextMenuStrip.Items.Count - 1);
            }
        }

        private void radBtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Turns selected sheet rows into a Revit selection. For every selected row, column 0 of
        /// the active sheet is read as an element id and the element is added when the lookup
        /// returns one. Afterwards the active view zooms to the selection's bounding box and the
        /// form closes.
        /// </summary>
        private void radBtnSelectClose_Click(object sender, EventArgs e)
        {
            var sh = xlsInst;
            sh.GetLock();
            try
            {
                // The Revit selection is cleared first, so only rows picked in the sheet end up
                // selected.
                _uidoc.Selection.ClearSelection();
                var ws = xlsInst.ActiveWorkbook.ActiveWorksheet;

                foreach (SpreadsheetGear.IRange ran in sh.RangeSelection.Rows)
                {
                    string i = ReadCell(ws.Cells[ran.Row, 0]);

                    // Rows whose lookup finds no element are skipped by the null check below.
                    int v = -1;
                    int.TryParse(i, out v);
                    if (v != -1)
                    {
                        var elem = Selection.GetById(_doc, new ElementId(v));
                        if (elem != null)
                        {
                            _uidoc.Selection.Add(elem);
                        }
                    }
                }

            }
            finally
            {
                sh.ReleaseLock();
            }

            // The zoom runs after the lock is released and only when both a view and a bounding
            // box were found.
            var bb = _doc.GetBoundingBox(_uidoc.Selection);
            var view = _uidoc.GetActiveUiView();
            if (view != null && bb != null)
            {
                view.ZoomAndCenterRectangle(bb.Min, bb.Max);
            }
            Close();
        }

        /// <summary>
        /// Sets Excel's text format @ on every selected area, so later input there stays a string
        /// instead of being read as a number or date.
        /// </summary>
        private void mnuText_Click(object sender, EventArgs e)
        {
            var sh = xlsInst;
            sh.GetLock();
            try
            {
                foreach (SpreadsheetGear.IRange ran in sh.RangeSelection)
                {
                    ran.NumberFormat = "@";
                }
                
            }
            finally
            {
                sh.ReleaseLock();
            }
        }

        /// <summary>
        /// Switches the selected cells back to General and writes each non-empty value back into
        /// its own cell, so those values are stored again under the new format; empty cells are
        /// left alone.
        /// </summary>
        private void mnuGeneral_Click(object sender, EventArgs e)
        {
            var sh = xlsInst;
            sh.GetLock();
            try
            {

                foreach (SpreadsheetGear.IRange ran in sh.RangeSelection)
                {
                    ran.NumberFormat = "General";
                    foreach (SpreadsheetGear.IRange cell in ran.Cells)
                    {
                        if (cell.Value != null)
                        {
                            if (cell.Value.ToString().Length > 0)
                            {
                                cell.Value = cell.Value;
                            }
                        }
                    }

                }
            }
            finally
            {
                sh.ReleaseLock();
            }
        }

        /// <summary>
        /// Runs a saved preset: the menu item's Tag holds the query text, which replaces the query
        /// box before RefreshSQL.
        /// </summary>
        private void BIMQLPreset_Click(object sender, EventArgs e)
        {
            var btn = sender as RadMenuItem;
            if (btn != null)
            {
                txtBIMQL.Text = btn.Tag.ToString();
                RefreshSQL(null,null,false);
            }
        }

        /// <summary>
        /// Schedule items carry SELECT * FROM Schedule(name) in Tag, built in LoadSchedules.
        /// </summary>
        private void BIMQLSchedule_Click(object sender, EventArgs e)
        {
            var btn = sender as RadMenuItem;
            if (btn != null)
            {
                txtBIMQL.Text = btn.Tag.ToString();
                RefreshSQL(null, null, false);
            }
        }
        
        /// <summary>
        /// Builds one query over all schedule items: each menu item with a non-empty Tag adds
        /// Schedule(its Name). For example, items A and B give SELECT * FROM
        /// Schedule(A),Schedule(B). The disabled item for the active view's schedule also has a Tag
        /// and is included.
        /// </summary>
        private void mnuScheduleAll_Click(object sender, EventArgs e)
        {
            List<string> schedules = new List<string>();
            foreach (Telerik.WinControls.RadItem item in radBtnSchedules.Items)
            {
                var menu = item as RadMenuItem;

                if (menu != null && menu.Tag != null && menu.Tag.ToString().IsEmpty() == false)
                {
                    schedules.Add(string.Format("Schedule({0})", menu.Name));   
                }
            }

            txtBIMQL.Text = string.Format("SELECT * FROM {0}", string.Join(",",schedules));
            RefreshSQL(null, null, false);
        }

        /// <summary>
        /// Stores the current query under a name from the input box. A preset whose name IsEqualTo
        /// the input is overwritten after the user confirms, and a new name appends a preset. In
        /// both cases settings are saved and the menu is rebuilt.
        /// </summary>
        private void mnuSavePreset_Click(object sender, EventArgs e)
        {
            if (txtBIMQL.Text.Length > 0)
            {
                string inputValue = string.Empty;
                if (BetterInputBox.ShowDialog(Locale._T("Save Preset"), Locale._T("Save Preset"), Locale._T("Specify current BIM Query command name and save to the list."), Locale._T("Save"), Locale._T("Cancel"), System.Drawing.SystemIcons.Question.ToBitmap(), ref inputValue) == DialogResult.OK)
                {
                    PresetModel m = this._controller.UiModel.Presets.Where(p => p.Name.IsEqualTo(inputValue)).FirstOrDefault();

                    if (m != null)
                    {
                        if (Messages.ShowYesNo(Locale._T("Overwrite"), string.Format(Locale._T("Preset {0} already exists. Do you want to overwrite?"), inputValue)) ==  DialogResult.No)
                        {
                            return;
                        }
                        m.Command = txtBIMQL.Text;
                    }
                    else
                    {
                        _controller.UiModel.Presets.Add(new PresetModel { Name = inputValue, Command = txtBIMQL.Text });
                    }

                    
                    _controller.SaveSettings();
                    LoadPresets();
                   
                }
            }
            else
            {
                // An empty query box only shows a toast for 2000 ms.
                Messages.ShowInfoToast(this, Locale._T("BIM Query command is empty."), 2000);
            }
            
        }

        /// <summary>
        /// Shows the presets list; the ones chosen there (f.Selected) are removed through the
        /// controller after a second question, and the menu is rebuilt.
        /// </summary>
        private void mnuDeletePreset_Click(object sender, EventArgs e)
        {
            BIMQLPresetsForm f = new BIMQLPresetsForm();
            f.Controller = _controller;
            if (f.ShowDialog() == DialogResult.OK)
            {
                if (Messages.ShowYesNo("Delete Presets","Do you really want to delete selected presets from the list?") == DialogResult.OK)
                {
                    _controller.DeletePresets(f.Selected);
                    LoadPresets();
                }
            }
        }

        /// <summary>
        /// Exports the presets through the controller to a .bql file of the user's choice, unless
        /// IsFileReadOnlyMsg returns true for it.
        /// </summary>
        private void mnuExportPresets_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = Locale._T("Save BIM Query commands");
            sfd.DefaultExt = "bql";
            sfd.Filter = Locale._T("BIM Query Command (*.BQL)|*.BQL");
            sfd.AddExtension = true;
            sfd.OverwritePrompt = true;
            sfd.RestoreDirectory = true;
            
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                if (!sfd.FileName.IsFileReadOnlyMsg())
                {
                    _controller.ExportDefinitions(sfd.FileName);
                }
            }
        }

        /// <summary>
        /// Imports presets from a .bql file and rebuilds the menu so the entries show at once; how
        /// they merge with existing presets is left to ImportDefinitions.
        /// </summary>
        private void mnuImportPresets_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = Locale._T("Import BIM Query commands");
            ofd.DefaultExt = "bql";
            ofd.Filter = Locale._T("BIM Query Command (*.BQL)|*.BQL");
            ofd.AddExtension = true;
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                _controller.ImportDefinitions(ofd.FileName);
                LoadPresets();
            }
        }

        #endregion

        /// <summary>
        /// Central query runner; it chooses between the category picker, a forced rebuild, the
        /// schedule path and the normal path. The normal path parses the query text into the
        /// controller's category and parameter lists. It then rebuilds materials into a fresh
        /// workbook, adds the element sheets, selects the first sheet and adds worksets when the
        /// text mentions Worksets. sender and e are only handed on to the category picker.
        /// </summary>
        private void RefreshSQL(object sender, EventArgs e, bool forceRefresh)
        {
            // With no categories chosen and an empty query there is nothing to run, so the
            // category picker opens instead; a non-empty query falls through and is parsed below.
            if (_controller.SelectedInstanceCategories == null || _controller.SelectedInstanceCategories.Count == 0)
            {
                if (txtBIMQL.Text.Length == 0)
                {
                    butCategoryInst_Click(sender, e);
                    return;
                }
                
            }

            // forceRefresh keeps the current category and parameter lists and rebuilds the sheets
            // without parsing the text.
            if (forceRefresh)
            {
                RefreshMaterials();
                RefreshElements();
               
                SelectFirstSheet();
                // Worksets is matched in the raw text with String.Contains, which is
                // case-sensitive, while categories are matched from the lowercased copy below.
                if (txtBIMQL.Text.Contains("Worksets"))
                {
                    RefreshWorksets();
                }
                
                return;
            }

            // Any query containing Schedule( takes the schedule path and returns before the
            // category parsing below.
            if (txtBIMQL.Text.Contains("Schedule("))
            {
                
                // Once a schedule has been read, a new schedule query asks first. When ShowYesNo
                // returns DialogResult.OK, RefreshMaterials runs, and since it always puts a new
                // workbook into the view, the earlier sheets leave the view. Otherwise the
                // schedule sheets are added to the current workbook.
                if (_existingSchedule)
                {
                    if (Messages.ShowYesNo(Locale._T("Delete existing"),Locale._T("Do you want to remove existing schedule worksheet?"))== DialogResult.OK)
                    {
                        var sh = xlsInst;
                        sh.GetLock();
                        SpreadsheetGear.IWorkbook newWbk = null;
                        SpreadsheetGear.IWorkbookSet s = SpreadsheetGear.Factory.GetWorkbookSet();
                        var existing = xlsInst.ActiveWorkbook;
                        sh.ActiveWorkbook = existing;
                        RefreshMaterials();
                        newWbk = s.Workbooks.Add();
                        sh.ReleaseLock();
                    }
                }
                else
                {
                     // For the first schedule query RefreshMaterials starts the fresh workbook
                     // that the schedule sheets then join.
                     RefreshMaterials();
                }
                
                // Keeps the text from the first Schedule( on and reads each comma-separated name.
                // For example, SELECT * FROM Schedule(Doors),Schedule(Rooms) yields Doors and
                // Rooms, each read by RefreshSchedule.
                var t = txtBIMQL.Text.GetBefore("Schedule(");
                t = txtBIMQL.Text.Replace(t, "");
                foreach (string s1 in t.Split(","))
                {
                    string scheduleName = s1.GetBetween("Schedule(", ")");
                    RefreshSchedule(scheduleName);
                }
                return;
            }

            // The normal path starts from empty lists, so the query text alone decides what is
            // shown.
            _controller.SelectedInstanceCategories.Clear();
            _controller.SelectedParameters.Clear();

            if (_categoryForm == null)
            {
                _categoryForm = new DataLinkCategoryForm(_uiapp); 
            }

            // Parsing works on a lowercased, trimmed copy: the parameter list is the text between
            // select and from, and the category list is everything after from. For SELECT Mark,
            // Comments FROM Walls, Doors this gives p = mark, comments and the names walls and
            // doors.
            var q = txtBIMQL.Text.ToLower().Trim();
            var p = q.GetBetween("select", "from").Trim();
            var inst = q.GetAfter("from").Trim();
            var instSplit = inst.Split(",");
            instSplit = instSplit.Select(s => s.Trim()).ToArray();
            // Duplicate names are handled once. Every picker category whose CategoryNameProperty
            // IsEqualTo the name is added, except for the name Materials, whose sheet
            // RefreshMaterials builds anyway.
            foreach (string s2 in instSplit.Distinct())
            {
                foreach (var cat in _categoryForm.Categories)
                {
                    if (cat.CategoryNameProperty.IsEqualTo(s2.Trim()) && s2.Trim().IsNotEqualTo("Materials"))
                    {
                        _controller.SelectedInstanceCategories.Add(cat);
                    }
                }

                // The Selection word counts only when it is the sole item after from; it becomes a
                // CategoryData2 carrying just that name, which RefreshElements recognises.
                if (instSplit.Count() == 1 && s2.IsEqualTo(Locale._T("Selection")))
                {
                    _controller.SelectedInstanceCategories.Add(new CategoryData2(s2));
                }
            }
            // Each comma-separated piece between select and from becomes a parameter model, so
            // SELECT * yields a single entry named *.
            foreach (string s3 in p.Split(","))
            {
                _controller.SelectedParameters.Add(new DataLinkParameterModel(s3.Trim()));
            }

            // Materials come first: RefreshMaterials creates the new workbook and sets
            // _materialValidationRange, which the element sheets need for their material cells.
            RefreshMaterials();
            RefreshElements();
          
            SelectFirstSheet();

            if (txtBIMQL.Text.Contains("Worksets"))
            {
                RefreshWorksets();
            }
        }

        /// <summary>
        /// Replaces the view's workbook with a new one and fills its Materials sheet from the
        /// controller's material parameters. Exceptions are logged rather than raised, and the lock
        /// is released in finally.
        /// </summary>
        private void RefreshMaterials()
        {
            var sh = xlsInst;
            sh.GetLock();
            try
            {
                // A new workbook set and workbook on every call, so each normal query starts
                // without the sheets of the previous one.
                var wbkset = SpreadsheetGear.Factory.GetWorkbookSet();
                var wbk = wbkset.Workbooks.Add();
                sh.ActiveWorkbook = wbk;

                // Index 0 lets GetSheet reuse the new workbook's starting sheet when it holds
                // exactly one sheet, rather than adding another.
                var sheet = GetSheet(wbk, 0, _materialsConst, string.Empty);
                var sortedList = new Dictionary<string, List<DataLinkData>>();
                var headers = new List<string>();
                
                // The controller fills headers with the SortParameter keys and sortedList with one
                // list of DataLinkData per row key.
                _controller.GetMaterialParameters(ref headers, ref sortedList);
                
                if (sortedList.Count > 0)
                {
                    // Columns follow the sorted header keys and rows the sorted row keys, so the
                    // keys the controller supplies decide which values land in the leading
                    // columns; ApplyMaterial reads parameters from column 2 on.
                    headers = headers.OrderBy(p => p).ToList();
                    List<KeyValuePair<string, List<DataLinkData>>> paramList = sortedList.OrderBy(k => k.Key).ToList();
                    // Rows 0 to 2 hold the GUID, group and name headers; data starts at row 3, the
                    // row every Apply loop starts from.
                    int row = 3;

                    foreach (var kvp in paramList)
                    {
                        int col = 0;
                        foreach (string s in headers)
                        {
                            // For each cell the row's items are scanned for the header key: every
                            // item before the match paints the cell plum, then the match writes
                            // header and value over it. With items [A, C], the column for B ends
                            // plum and the column for C gets C's value. A row with no items leaves
                            // the cell unpainted.
                            foreach (var v in kvp.Value)
                            {
                                if (v.SortParameter.IsEqualTo(s))
                                {
                                    // HeaderCell puts the name in row 2, the GUID in row 0 and the
                                    // group in row 1, and GetRow reads them back from the same
                                    // rows when applying.
                                    HeaderCell(sheet.Cells[2, col], v.Name, sheet.Cells[0, col],v.GUID, sheet.Cells[1, col],v.Group);
                                    ParameterCell(sheet.Cells[row, col], v.Value, v.Editable,v.IsMaterial);
                                    break;
                                }    
                                
                                NoParameterCell(sheet.Cells[row, col]);
                            }
                            

                            col++;
                        }

                        row++;
                    }

                    // Filter and autofit are applied only when the used range has more than one
                    // row and more than one column.
                    if (sheet.UsedRange.Columns.Count > 1 && sheet.UsedRange.Rows.Count > 1)
                    {
                        // Builds the list source for material cells as an A1 reference to column B
                        // from row 4 on. With ten materials in rows 3 to 12 and the used range
                        // starting at row 0, Rows.Count is 13, giving =Materials!$B$4:$B$13 with
                        // the localized sheet name.
                        _materialValidationRange = string.Format("={2}!$B${0}:$B${1}","4",sheet.UsedRange.Rows.Count.ToString(),Locale._T("Materials"));
                        // The filter starts at row 2, so its arrows sit on the parameter names.
                        sheet.Range[2, 0, sheet.UsedRange.Rows.Count, sheet.UsedRange.Columns.Count].AutoFilter();
                        sheet.UsedRange.Columns.AutoFit();
                    }

                    // Freezes the first two columns and the three header rows.
                    FreezeMaterialPanes(sheet);
                }

            }
            catch (Exception ex)
            {
                _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Exception));
            }
            finally
            {
                sh.ReleaseLock();
            }
        }

        /// <summary>
        /// Adds a Worksets sheet to the current workbook after the controller re-reads the
        /// worksets. It uses the same header rows and fill loop as the materials sheet and logs its
        /// errors.
        /// </summary>
        private void RefreshWorksets()
        {
            var sh = xlsInst;
            sh.GetLock();
            try
            {
                var wbk = xlsInst.ActiveWorkbook;
                sh.ActiveWorkbook = wbk;
                // Passing Sheets.Count as sheetCount makes GetSheet add a new sheet, which it then
                // moves to the front.
                var sheet = GetSheet(wbk, xlsInst.ActiveWorkbook.Sheets.Count, _worksetsConst, string.Empty);
                _controller.ReadWorksets();

                var sortedList = new Dictionary<string, List<DataLinkData>>();
                var headers = new List<string>();
                
                _controller.GetWorksetParameters(_controller.Worksets, ref headers, ref sortedList);

                if (sortedList.Count > 0)
                {
                    headers = headers.OrderBy(p => p).ToList();
                    List<KeyValuePair<string, List<DataLinkData>>> paramList = sortedList.OrderBy(k => k.Key).ToList();

                    int row = 3;

                    foreach (var kvp in paramList)
                    {
                        int col = 0;
                        foreach (string s in headers)
                        {
                            foreach (var v in kvp.Value)
                            {
                                if (v.SortParameter.IsEqualTo(s))
                                {
                                    HeaderCell(sheet.Cells[2, col], v.Name, sheet.Cells[0, col],v.GUID, sheet.Cells[1, col],v.Group);
                                    ParameterCell(sheet.Cells[row, col], v.Value, v.Editable,v.IsMaterial);
                                    break;
                                }

                                NoParameterCell(sheet.Cells[row, col]);
                            }


                            col++;
                        }

                        row++;
                    }
                    if (sheet.UsedRange.Columns.Count > 1 && sheet.UsedRange.Rows.Count > 1)
                    {
                        sheet.Range[2, 0, sheet.UsedRange.Rows.Count, sheet.UsedRange.Columns.Count].AutoFilter();
                        sheet.UsedRange.Columns.AutoFit();
                    }

                    FreezeMaterialPanes(sheet);
                }

            }
            catch (Exception ex)
            {
                _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Exception));
            }
            finally
            {
                sh.ReleaseLock();
            }
        }

        /// <summary>
        /// Adds a types sheet and an instances sheet for each chosen category to the current
        /// workbook. For the Selection query, the captured selection is grouped by category name
        /// and each group's elements and their types are listed. Otherwise every element and family
        /// of the category is taken from the model.
        /// </summary>
        private void RefreshElements()
        {
            if (_controller.SelectedInstanceCategories.Count > 0)
            {
                var sh = xlsInst;
                sh.GetLock();
                try
                {
                    var wbk = xlsInst.ActiveWorkbook;
                    sh.ActiveWorkbook = wbk;

                    if (_controller.SelectedInstanceCategories.Count == 1 &&
                        _controller.SelectedInstanceCategories[0].CategoryNameProperty.IsEqualTo(Locale._T("Selection")))
                    {
                        // Each group gets a CategoryData2 built from the category name alone,
                        // which RefreshTypes and RefreshInstances use to name the sheets.
                        var subList = _selection.GroupBy(e => e.Category.Name);

                        foreach (var sl in subList)
                        {
                            List<Element> elems = new List<Element>();
                            List<Element> fams = new List<Element>();
                            foreach (var el in sl)
                            {
                                if (el != null)
                                {
                                    elems.Add(el);
                                    // fams receives GetObjectType of every element in the group,
                                    // one entry per element.
                                    fams.Add(el.GetObjectType());
                                }
                            }

                            // Types come before instances; because GetSheet moves each new sheet
                            // to the front, the instances sheet ends up left of its types sheet.
                            RefreshTypes(wbk, fams, new CategoryData2(sl.Key));
                            RefreshInstances(wbk, elems, new CategoryData2(sl.Key));
                        }
                    }
                    else
                    {
                        foreach (CategoryData2 cd in _controller.SelectedInstanceCategories)
                        {
                            List<Element> elems = Selection.GetFromModel(_uidoc.Document, cd.CategoryObj.ToBuiltinCategory());
                            // Instances are ordered by their integer id before the controller
                            // reads them; rows are sorted again by key when written.
                            elems = elems.OrderBy(e => e.Id.IntegerValue).ToList();
                            List<Element> fams = Selection.GetFamilies(_uidoc.Document, cd.CategoryObj.ToBuiltinCategory());
                            // A category without families gets no types sheet, and one without
                            // elements gets no instances sheet.
                            if (fams.Count > 0)
                            {
                                RefreshTypes(wbk, fams, cd);
                            }

                            if (elems.Count > 0)
                            {
                                RefreshInstances(wbk, elems, cd);
                            }

                        }
                    }



                }
                catch (Exception ex)
                {
                    _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Exception));
                }
                finally
                {
                    sh.ReleaseLock();
                }
            }
        }

        /// <summary>
        /// Writes one sheet named after the category with the controller's instance parameters for
        /// the given elements. Nothing is created when the controller returns no rows, and
        /// cd.SkipViewTemplates is handed on to the controller.
        /// </summary>
        private void RefreshInstances(SpreadsheetGear.IWorkbook wbk, List<Element> elems, CategoryData2 cd)
        {
            var sortedList = new Dictionary<string, List<DataLinkData>>();
            var headers = new List<string>();

            _controller.GetInstanceParameters(cd.CategoryNameProperty, elems, ref headers, ref sortedList,cd.SkipViewTemplates);

            if (sortedList.Count > 0)
            {
                // GetSheet names this sheet after the category with no suffix; GetInstance later
                // finds the category for NEW rows by comparing that name.
                var sheet = GetSheet(wbk, xlsInst.ActiveWorkbook.Sheets.Count, cd.CategoryNameProperty, string.Empty);

                headers = headers.OrderBy(p => p).ToList();
                List<KeyValuePair<string, List<DataLinkData>>> paramList = sortedList.OrderBy(k => k.Key).ToList();

                int row = 3;
                foreach (var kvp in paramList)
                {
                    int col = 0;
                    foreach (string s in headers)
                    {
                        foreach (var v in kvp.Value)
                        {
                            if (v.SortParameter.IsEqualTo(s))
                            {
                                HeaderCell(sheet.Cells[2, col], v.Name, sheet.Cells[0, col],v.GUID, sheet.Cells[1, col],v.Group);
                                ParameterCell(sheet.Cells[row, col], v.Value,v.Editable,v.IsMaterial);
                                break;
                            }

                            NoParameterCell(sheet.Cells[row, col]);
                        }
                        
                        col++;
                    }
                    row++;
                }

                if (sheet.UsedRange.Columns.Count > 1 && sheet.UsedRange.Rows.Count > 1)
                {
                    sheet.Range[2, 0, sheet.UsedRange.Rows.Count, sheet.UsedRange.Columns.Count].AutoFilter();
                    sheet.UsedRange.Columns.AutoFit();
                }

                // Three frozen columns keep the id, family and type columns, which GetInstance
                // reads, in view.
                FreezeInstancePanes(sheet);
            }

        }

        /// <summary>
        /// Same layout as RefreshInstances, but for the family types. The sheet is named after the
        /// category plus the localized Types suffix, which sends it to ApplyType and lets GetType
        /// find its category.
        /// </summary>
        private void RefreshTypes(SpreadsheetGear.IWorkbook wbk, List<Element> fams, CategoryData2 cd)
        {
            var sortedList = new Dictionary<string, List<DataLinkData>>();
            var headers = new List<string>();

            _controller.GetTypeParameters(cd.CategoryNameProperty, fams, ref headers, ref sortedList);

            if (sortedList.Count > 0)
            {
                var sheet = GetSheet(wbk, xlsInst.ActiveWorkbook.Sheets.Count, cd.CategoryNameProperty, _typesConst);

                headers = headers.OrderBy(p => p).ToList();
                List<KeyValuePair<string, List<DataLinkData>>> paramList = sortedList.OrderBy(k => k.Key).ToList();

                int row = 3;
                foreach (var kvp in paramList)
                {
                    int col = 0;
                    foreach (string s in headers)
                    {
                        foreach (var v in kvp.Value)
                        {
                            if (v.SortParameter.IsEqualTo(s))
                            {
                                HeaderCell(sheet.Cells[2, col], v.Name, sheet.Cells[0, col],v.GUID, sheet.Cells[1, col],v.Group);
                                ParameterCell(sheet.Cells[row, col], v.Value,v.Editable,v.IsMaterial);
                                break;
                            }

                            NoParameterCell(sheet.Cells[row, col]);
                        }

                        col++;
                    }
                    row++;
                }

                if (sheet.UsedRange.Columns.Count > 1 && sheet.UsedRange.Rows.Count > 1)
                {
                    sheet.Range[2, 0, sheet.UsedRange.Rows.Count, sheet.UsedRange.Columns.Count].Columns.AutoFilter();
                    sheet.UsedRange.Columns.AutoFit();
                }

                FreezeInstancePanes(sheet);
            }
        }

        /// <summary>
        /// Looks the name up in the controller's schedules and, for a ViewSchedule, copies it to a
        /// sheet. Other kinds of views are ignored, and _existingSchedule is set only after a
        /// ViewSchedule was read.
        /// </summary>
        private void RefreshSchedule(string scheduleName)
        {
            var current = _controller.Schedules[scheduleName];
            if (current != null)
            {
                var sch = current as ViewSchedule;
                if (sch != null)
                {
                    // Reading changes the model: a helper parameter, its values and an extra
                    // field. The rollback in finally undoes these whether or not reading failed.
                    using (var st = new MySubTransaction(_controller.Doc))
                    {
                        st.Start("Read Schedule");
                        try
                        {
                            RefreshScheduleInstance(scheduleName, sch);
                        }
                        finally
                        {
                            st.RollBack();
                        }
                    }
                   

                    _existingSchedule = true;
                }
            }
        }

        /// <summary>
        /// Copies a schedule into a sheet named with the Schedule suffix. It creates an integer
        /// instance parameter named ALTAVAN ElementId for the schedule's category and writes each
        /// scheduled element's id hash into it. That field becomes the first column, then the
        /// header section and the body are written from row 0. Column 0 of the body thereby carries
        /// the ids that ApplySectionData and Select + Close read back.
        /// </summary>
        private void RefreshScheduleInstance(string scheduleName, ViewSchedule sch)
        {
            var sh = xlsInst;
            sh.GetLock();
            SpreadsheetGear.IWorkbookSet s = SpreadsheetGear.Factory.GetWorkbookSet();
            var existing = xlsInst.ActiveWorkbook;
            sh.ActiveWorkbook = existing;
           
            var sheet = GetSheet(existing, xlsInst.ActiveWorkbook.Sheets.Count, scheduleName, _scheduleConst);
            try
            {
                var col = 0;
                var row = 0;

                var bic = sch.Definition.CategoryId.ToCategory(_controller.UiDoc).ToBuiltinCategory();
                // The helper parameter is an integer instance parameter for the schedule's
                // built-in category, placed in the data group.
                ALTAVAN_Parameter cpari = new ALTAVAN_Parameter("ALTAVAN ElementId", Altavan.RevitXT.Library.Application.AltavanParameterGroup, ParameterType.Integer, bic, BuiltInParameterGroup.PG_DATA, true);
                Parameters.CreateInstanceParameter(_controller.UiApp, cpari, true);
                
                // Elements that do not expose the helper parameter are left without a value.
                foreach (var elem in sch.GetScheduleContents()) 
                {
                    var p = elem.get_Parameter(cpari);
                    if (p != null)
                    {
                        p.Set(elem.Id.GetHashCode());    
                    }
                }

                // The helper field is looked up among the schedulable fields by its name and added
                // once; break stops the search after it.
                foreach (var sf in sch.Definition.GetSchedulableFields())
                {
                    if (sf.GetName(_controller.Doc).IsEqualTo(cpari.Name))
                    {
                        ScheduleField field = sch.Definition.AddField(sf);
                        field.ColumnHeading = "ElementId";
                        var order = sch.Definition.GetFieldOrder();
                        // Shifts the field order right by one and puts the new field first. With
                        // order [A, B, C, N], the loop gives [A, A, B, C] and the next line [N, A,
                        // B, C].
                        for (int i = order.Count - 1; i > 0; i--)
                        {
                            order[i] = order[i - 1];
                        }
                        order[0] = field.FieldId;
                        sch.Definition.SetFieldOrder(order);
                        break;
                    }
                }
                // Both sections share row, so the body is written directly below the header's
                // rows.
                WriteSectionData(ref col, ref row, SectionType.Header, sheet, sch);
                WriteSectionData(ref col, ref row, SectionType.Body, sheet, sch);
            }
            catch (Exception ex)
            {
                // Errors are logged as Error; autofit and the release of the lock still follow.
                _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
            }

            if (sheet.UsedRange.Columns.Count > 1 && sheet.UsedRange.Rows.Count > 1)
            {
                sheet.UsedRange.Columns.AutoFit();
            }

            sh.ReleaseLock();
        }

        /// <summary>
        /// Writes every row of one schedule section to the sheet from row on, advancing row once
        /// per schedule row. Body rows and all rows of key schedules start at column 0; other
        /// header rows start at column 1. A cell counts as editable unless it is body column 0,
        /// belongs to a key schedule, or shows the family, type or family-and-type parameter. Those
        /// three are compared by GetHashCode of the cell's parameter id against the built-in enum
        /// value.
        /// </summary>
        private void WriteSectionData(ref int col, ref int row, SectionType sectionType, SpreadsheetGear.IWorksheet sh, ViewSchedule sch)
        {
            TableSectionData sectionData = sch.GetTableData().GetSectionData(sectionType);
            for (int iRow = 0; iRow < sectionData.NumberOfRows; ++iRow)
            {
                if ((sectionType == SectionType.Body) | sch.IsKeySchedule())
                {
                    col = 0;
                }
                else
                {
                    col = 1;
                }

                for (int iCol = 0; iCol < sectionData.NumberOfColumns; ++iCol)
                {
                    sectionData.GetCellParamId(iRow, iCol);
                    sectionData.GetCellCategoryId(iRow, iCol);

                    ElementId param = sectionData.GetCellParamId(iRow, iCol);

                    bool editable = ((iCol != 0 || sectionType == SectionType.Header) && !sch.IsKeySchedule()
                                   && param.GetHashCode() != BuiltInParameter.ELEM_FAMILY_PARAM.GetHashCode()
                                   && param.GetHashCode() != BuiltInParameter.ELEM_TYPE_PARAM.GetHashCode()
                                   && param.GetHashCode() != BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM.GetHashCode());
                    
                    string txt = sch.GetCellText(sectionType, iRow, iCol);
                    ParameterCell(sh.Cells[row, col], txt, editable,false);
                    col++;
                }

                row ++;
            }
        }
        
        /// <summary>
        /// Writes the whole workbook back and routes each sheet by name. Names containing neither
        /// Materials nor Worksets go to ApplyType when they contain Types, to ApplySchedule when
        /// they contain Schedule, and otherwise to ApplyInstance. A sheet named exactly Materials
        /// or Worksets goes to ApplyMaterial or ApplyWorkset; other names merely containing those
        /// words are skipped.
        /// </summary>
        private void ApplyInstances(bool applyLocation)
        {
            var sh = xlsInst;
            sh.GetLock(); 
            try
            {
                var wbk = xlsInst.ActiveWorkbook;
                sh.ActiveWorkbook = wbk;
                // EndEdit commits a cell still being edited, so its value is read like the others.
                xlsInst.EndEdit();
                
                foreach (SpreadsheetGear.IWorksheet sheet in wbk.Sheets)
                {
                    if (sheet.Name.Contains(_materialsConst) == false && sheet.Name.Contains(_worksetsConst) == false)
                    {
                        if (sheet.Name.Contains(_typesConst))
                        {
                            ApplyType(sheet);
                        }
                        else if (sheet.Name.Contains(_scheduleConst))
                        {
                            ApplySchedule(sheet);
                        }
                        else
                        {
                            ApplyInstance(sheet, applyLocation);    
                        }
                    }
                    else if (sheet.Name.IsEqualTo(_materialsConst))
                    {
                        ApplyMaterial(sheet);
                    }
                    else if (sheet.Name.IsEqualTo(_worksetsConst))
                    {
                        ApplyWorkset(sheet);
                    }
                }
            }
            finally
            {
                sh.ReleaseLock();
            }

        }

        /// <summary>
        /// Walks rows from 3 until column 0 turns empty and finds the material by that id. From
        /// column 2 rightwards, each cell whose text differs from the model's formatted value is
        /// written into a writable parameter and marked green. The column walk stops at the first
        /// empty name in header row 2.
        /// </summary>
        private void ApplyMaterial(SpreadsheetGear.IWorksheet sh)
        {
            int row = 3;
            string elemValue = ReadCell(sh.Cells[row, 0]);
            while (elemValue.Length > 0)
            {
                elemValue = ReadCell(sh.Cells[row, 0]);
                // Column 2 is the first parameter column here; column 1 is the one the material
                // validation list points at.
                int col = 2;

                foreach (Element elem in GetInstance(sh, elemValue, row, false))
                {
                    // Only Material elements are written, so an id of another kind changes
                    // nothing.
                    if (elem is Autodesk.Revit.DB.Material)
                    {
                        string paramName;
                        string paramValue;
                        string guid;
                        GetRow(sh, col, row, out paramName, out paramValue, out guid);

                        while (paramName.Length > 0)
                        {
                            Parameter p = elem.GetParameterFromId(paramName, guid);
                            if (p != null)
                            {
                                string paramValueDoc = p.ParseParameter(_doc, true);
                                // IsLike compares the sheet text with the model's formatted value,
                                // and only differing cells are written.
                                if (paramValue.IsLike(paramValueDoc) == false)
                                {
                                    if (p.IsReadOnly == false)
                                    {
                                        p.SetParameterValue(paramValue,_controller.Pud.DecimalSymbol);
                                        _controller.MarkCell(sh.Cells[row, col], Color.Green, true);
                                    }
                                }
                            }

                            col++;
                            GetRow(sh, col, row, out paramName, out paramValue, out guid);
                        }
                    }
                }

                row++;
            }
        }

        /// <summary>
        /// Worksets are shown but not written; meeting the Worksets sheet during an apply only logs
        /// a warning.
        /// </summary>
        private void ApplyWorkset(SpreadsheetGear.IWorksheet sh)
        {
            _controller.Logs.Add(new LogModel(Locale._T("Your Revit version does not support editing worksets."),LogLevel.Warning));
        }

        /// <summary>
        /// Writes an instance sheet back row by row from row 3. GetInstance resolves the element
        /// for the id in column 0, or creates one for NEW, and parameters from column 3 on are
        /// compared and written. With applyLocation, columns whose name contains Location are held
        /// back and compared with the element's current point. If any coordinate differs, the
        /// element is moved once after all its columns are read.
        /// </summary>
        private void ApplyInstance(SpreadsheetGear.IWorksheet sh, bool applyLocation)
        {
            // Sheet positions of the location cells, -1 until set: X and Y are recorded only when
            // they differ from the model, Z whenever a Z column is present; the marks after the
            // move use them.
            int iX = -1;
            int row = -1;
            int iY = -1;
            int rY = -1;
            int iZA = -1;
            int rZ = -1;

            int row2 = 3;
            string elemValue = ReadCell(sh.Cells[row2, 0]);
            while (elemValue.Length > 0)
            {
                elemValue = ReadCell(sh.Cells[row2, 0]);
                int col =  3;
                // For existing ids GetInstance may already switch a family instance to the family
                // and type in columns 1 and 2 before any parameter is written.
                foreach (Element elem in GetInstance(sh, elemValue, row2, applyLocation))
                {
                    string paramName;
                    string paramValue;
                    string guid;
                    GetRow(sh, col, row2, out paramName, out paramValue, out guid);

                    if ((object)elem != null)
                    {
                        XYZ referenceXyz = null;                                              //Reference point for move of existing geometry
                        Location loc = elem.Location;
                        bool totalMove = false; 

                        // Point-based elements use their location point as the reference for the
                        // move.
                        var pointLocation = loc as LocationPoint;
                        if (pointLocation != null)
                        {
                            referenceXyz = pointLocation.Point;
                        }

                        string locX = string.Empty;
                        string locY = string.Empty;
                        string locZ = string.Empty;

                        var vp = elem as Autodesk.Revit.DB.Viewport;
                        // A viewport without a reference point uses its top-left point on its
                        // sheet instead.
                        if (vp != null && referenceXyz == null)
                        {
                            referenceXyz = elem.get_TopLeftPoint(_controller.GetSheet(vp));
                        }
                        
                        while (paramName.Length > 0)
                        {
                            
                            #region parameterUpdate
                            // Location columns are handled only with applyLocation. The cell text
                            // is kept and compared with the current coordinate formatted by
                            // GetProjectLength; if X formats to 1200 while the cell says 1500,
                            // totalMove is set. The sub-transaction is always rolled back, so
                            // anything done to the document during formatting is undone.
                            if (paramName.Contains("Location") & applyLocation)
                            {
                                using (var tmp = new MySubTransaction(_controller.Pud.GetDocument()))
                                {
                                    tmp.Start("Set Tmp Length");
                                    if (referenceXyz != null)
                                    {
                                        if (paramName.Contains("Location.X"))
                                        {
                                            locX = paramValue;
                                            string newVal = _controller.Pud.GetProjectLength(referenceXyz.X);
                                            if (newVal.IsEqualTo(locX) == false)
                                            {
                                                totalMove = true;
                                                iX = col;
                                                row = row2;
                                            }
                                        }

                                        if (paramName.Contains("Location.Y"))
                                        {
                                            locY = paramValue;
                                            string newVal = _controller.Pud.GetProjectLength(referenceXyz.Y);
                                            if (newVal.IsEqualTo(paramValue) == false)
                                            {
                                                totalMove = true;
                                                iY = col;
                                                rY = row2;
                                            }
                                        }

                                        if (paramName.Contains("Location.Z"))
                                        {
                                            locZ = paramValue;
                                            iZA = col;
                                            rZ = row2;
                                            string newVal = _controller.Pud.GetProjectLength(referenceXyz.Z);
                                            if (newVal.IsEqualTo(paramValue) == false)
                                            {
                                                totalMove = true;
                                            }
                                        }
                                    }

                                    tmp.RollBack();
                                }

                                col++;
                                GetRow(sh, col, row2, out paramName, out paramValue,out guid);
                                // continue skips the parameter lookup, so a Location column is not
                                // written as a parameter in this pass.
                                continue;
                            }

                            // Parameters are found from the header name together with the GUID
                            // from row 0.
                            Parameter p = elem.GetParameterFromId(paramName,guid);
                            if (p != null)
                            {
                                string paramValueDoc = p.ParseParameter(_doc, true);
                                if (paramValue.IsLike(paramValueDoc) == false)
                                {

                                    if (p.IsReadOnly == false)
                                    {
                                        // ElementId parameters go through the controller, which is
                                        // handed the cell to mark; other storage types are set
                                        // from text with the project's decimal symbol.
                                        if (p.StorageType == StorageType.ElementId)
                                        {
                                            _controller.SetElementIdParameter(elem, p, paramValue, sh.Cells[row2, col]);
                                        }
                                        else
                                        {
                                            try
                                            {
                                                p.SetParameterValue(paramValue,_controller.Pud.DecimalSymbol);
                                                _controller.MarkCell(sh.Cells[row2, col], Color.Green, true);
                                            }
                                            catch (Exception ex)
                                            {
                                                _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                                                _controller.MarkCell(sh.Cells[row2, col], Color.Red, true);
                                            }

                                        }
                                    }
                                }
                            }
                            #endregion
                            
                            col++;
                            GetRow(sh, col, row2, out paramName, out paramValue, out guid);

                        }


                        // The move happens once per element, after all its columns. The three
                        // strings are converted back to internal lengths in a rolled-back
                        // sub-transaction, with an empty Z counting as 0. A point location is then
                        // set directly, and any other element is moved by the difference to the
                        // reference point.
                        if ((object)referenceXyz != null & applyLocation)
                        {
                            if (totalMove)
                            {
                                try
                                {
                                    double lx;
                                    double ly;
                                    double lz;
                                    XYZ lPoint;
                                    using (var tmp = new MySubTransaction(_controller.Pud.GetDocument()))
                                    {
                                        tmp.Start("Set Tmp Length");

                                        if (locZ.IsEmpty())
                                        {
                                            locZ = "0";
                                        }
                                        _controller.Pud.GetProjectLength(locX, locY, locZ, out lx, out ly, out lz);
                                        tmp.RollBack();
                                    }

                                    lPoint = new XYZ(lx, ly, lz);

                                    if (pointLocation != null)
                                    {
                                        pointLocation.Point = lPoint;
                                    }
                                    else
                                    {
                                        elem.MoveElement(_controller.Doc, lPoint - referenceXyz);
                                    }

                                    // Only the cells recorded above are marked: green after the
                                    // move, red when it threw.
                                    if (iX > -1 && row > -1) {_controller.MarkCell(sh.Cells[row, iX], Color.Green, true);}
                                    if (iY > -1 && rY > -1) { _controller.MarkCell(sh.Cells[rY, iY], Color.Green, true); }
                                    if (rZ > -1 && iZA > -1) { _controller.MarkCell(sh.Cells[rZ, iZA], Color.Green, true); }
                                }
                                catch (Exception ex)
                                {
                                    _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                                    if (iX > -1 && row > -1) { _controller.MarkCell(sh.Cells[row, iX], Color.Red, true); }
                                    if (iY > -1 && rY > -1) { _controller.MarkCell(sh.Cells[rY, iY], Color.Red, true); }
                                    if (rZ > -1 && iZA > -1) { _controller.MarkCell(sh.Cells[rZ, iZA], Color.Red, true);}
                                }

                            }
                        }
                    }
                }
                row2++;
            }  
        }

        /// <summary>
        /// Writes a types sheet back. For each row the type is looked up by id, or duplicated for
        /// NEW (see GetType), renamed to the name in column 2, and given its parameters from column
        /// 3 on. Material parameters take a material name looked up in the controller's materials.
        /// Other ElementId parameters go to the controller, and the rest are set from text.
        /// </summary>
        private void ApplyType(SpreadsheetGear.IWorksheet sh)
        {
            int row = 3;
            string elemValue = ReadCell(sh.Cells[row, 0]);
            while (elemValue.Length > 0)
            {
                elemValue = ReadCell(sh.Cells[row, 0]);
                int col = 3;
                foreach (Element elem in GetType(sh, elemValue, row))
                {
                    string paramName;
                    string paramValue;
                    string guid;
                    GetRow(sh, col, row, out paramName, out paramValue, out guid);
                    if ((object)elem != null)
                    {
                        string fam = ReadCell(sh.Cells[row, 1]);
                        string name = ReadCell(sh.Cells[row, 2]);

                        try
                        {
                            // Renaming to the column 2 name is attempted on every row; a failure
                            // is logged as a missing type for the family in column 1, and the cell
                            // at the current column is marked red.
                            elem.Name = name;
                            _controller.MarkCell(sh.Cells[row, col], Color.Green, true);
                        }
                        catch
                        {
                            _controller.Logs.Add(new LogModel(string.Format(Locale._T("Type {0} for family {1} does not exist."),name,fam), LogLevel.Warning));
                            _controller.MarkCell(sh.Cells[row, col], Color.Red, true);
                        }

                        while (paramName.Length > 0)
                        {
                            Parameter p = elem.GetParameterFromId(paramName,guid);

                            if (p != null)
                            {
                                string paramValueDoc = p.ParseParameter(_doc,true);
                                if (paramValue.IsLike(paramValueDoc) == false)
                                {
                                    if (p.StorageType == StorageType.ElementId && p.Definition.ParameterType == ParameterType.Material && p.IsReadOnly == false)
                                    {
                                        try
                                        {
                                            ElementId newId = ElementId.InvalidElementId;
                                            // An empty cell leaves InvalidElementId, which clears
                                            // the material; a name not among the controller's
                                            // materials makes FirstOrDefault return null, and the
                                            // catch below logs it and marks it red.
                                            if (paramValue.Length > 0)
                                            {
                                                newId = _controller.Materials.Where(m => m.Name.IsEqualTo(paramValue)).FirstOrDefault().Id;
                                            }
                                            if (newId != null)
                                            {
                                                p.Set(newId);
                                                _controller.MarkCell(sh.Cells[row, col], Color.Green, true);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                                            _controller.MarkCell(sh.Cells[row, col], Color.Red, true);
                                        }
                                    }
                                    else
                                    {
                                        if (p.StorageType == StorageType.ElementId && p.IsReadOnly == false)
                                        {
                                            try
                                            {
                                                _controller.SetElementIdParameter(elem, p, paramValue, sh.Cells[row, col]);
                                                
                                            }
                                            catch (Exception ex)
                                            {
                                                _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                                                _controller.MarkCell(sh.Cells[row, col], Color.Red, true);
                                            }
                                        }
                                        else
                                        {
                                            if (p.IsReadOnly == false)
                                            {
                                                try
                                                {
                                                    p.SetParameterValue(paramValue,_controller.Pud.DecimalSymbol);
                                                    _controller.MarkCell(sh.Cells[row, col], Color.Green, true);
                                                }
                                                catch (Exception ex)
                                                {
                                                    _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                                                    _controller.MarkCell(sh.Cells[row, col], Color.Red, true);
                                                }

                                            }
                                        }
                                    }
                                }
                            }

                            col++;
                            GetRow(sh, col, row, out paramName, out paramValue, out guid);
                        }
                    }
                }

                row++;
            }
        }

        /// <summary>
        /// Finds the schedule whose sheet name, built by the same GetSheetName call, equals this
        /// sheet's name. Read-only schedules only raise a warning; others are written back.
        /// </summary>
        private void ApplySchedule(SpreadsheetGear.IWorksheet sh)
        {
            foreach (var sKeyValuePair in _controller.Schedules)
            {
                string scheduleName = sKeyValuePair.Value.Name;
                var sch = sKeyValuePair.Value as ViewSchedule;
                string sheetScheduleName = GetSheetName(scheduleName, _scheduleConst);
                if (sh.Name.IsEqualTo(sheetScheduleName))
                {
                    if (_controller.IsScheduleReadOnly(scheduleName))
                    {
                        Messages.ShowWarning(string.Format("Schedule is read only: Itemize every instance is disabled for schedule {0}.".Translate(), scheduleName));
                    }
                    else
                    {
                       ApplyScheduleInstance(sch,sh);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a schedule sheet back in up to two passes, each covering the header section and
        /// then the body. For an ordinary schedule the first pass already writes values and the
        /// loop stops. A key schedule first gets pass 0 with updateValues false, which only adds
        /// rows marked NEW. Pass 1, with updateValues true, then writes the values into the now
        /// longer schedule.
        /// </summary>
        private void ApplyScheduleInstance(ViewSchedule sch,SpreadsheetGear.IWorksheet sh)
        {
            bool isKeySchedule;

            try
            {
                for (int j = 0; j < 2; j++)
                {
                    int col = 0;
                    int row = 0;
                    int offset = 0;
                    ApplySectionData(ref col, ref row, offset, SectionType.Header, sh, sch, j == 1 || !(sch.IsKeySchedule()), out isKeySchedule);
                    // offset holds the header's row count, so body row 0 maps to sheet row offset;
                    // two header rows put body row 0 on sheet row 2.
                    offset = row;
                    row = 0;
                    ApplySectionData(ref col, ref row, offset, SectionType.Body, sh, sch, j == 1 || !(sch.IsKeySchedule()), out isKeySchedule);
                    if (!isKeySchedule)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _controller.Logs.Add(new LogModel(ex.Message,LogLevel.Error));
            }
        }

        /// <summary>
        /// Compares each row of one schedule section with its sheet row (row plus offset) and
        /// writes differences. Ordinary schedules read the element id from column 0 and map sheet
        /// column icol to schedule column icol-1. Key schedules search the parameter behind each
        /// cell and update headings, text cells or parameter values. After each row, a NEW in the
        /// next row's column 0 can add a key-schedule row.
        /// </summary>
        private void ApplySectionData(ref int col, ref int row, int offset, SectionType sectionType, SpreadsheetGear.IWorksheet sh, ViewSchedule sch, bool updateValues, out bool isKeySchedule)
        {
            TableSectionData sectionData = sch.GetTableData().GetSectionData(sectionType);

            var txtValue = string.Empty;
            isKeySchedule = sch.IsKeySchedule();

            var rows = sectionData.NumberOfRows;
            // Type parameters already written are recorded as typeId::paramId, so a type shared by
            // several rows is written from the first differing row only; instance parameters leave
            // paramValueCatch empty, which is never recorded.
            List<string> txtBuffer = new List<string>();
            for (int iRow = 0; iRow < rows; ++iRow)
            {
                int rowId = row + offset;
                col = 0;

                // Compares against the section's current row count, since the loop bound rows can
                // be raised further down.
                if ((iRow < sectionData.NumberOfRows) & updateValues)
                {
                    // Column 0 holds the id written by RefreshScheduleInstance, with -1 as the
                    // fallback passed to ToInt.
                    int intVal = ReadCell(sh.Cells[rowId, 0]).ToInt(-1);
                    ElementId parameterId = new ElementId(intVal);
                    Element element = _controller.Doc.GetElementFromDocument(parameterId);
                    
                    if (isKeySchedule == false)
                    {
                        for (int icol = 1; icol < sectionData.NumberOfColumns + 1; icol++)
                        {
                            string txtVal = ReadCell(sh.Cells[rowId, icol]);
                            // Because & binds tighter than &&, this reads element != null && (Body
                            // & iRow > 1); body rows 0 and 1, and rows without an element, go to
                            // the else branch.
                            if (element != null && sectionType == SectionType.Body & iRow > 1)
                            {
                                try
                                {
                                    string paramValueCatch = string.Empty;

                                    ElementId elementHyperlink =
                                        sectionData.GetCellParamId(iRow, icol - 1);

                                    if (elementHyperlink != null)
                                    {
                                        // Family, type and family-and-type columns are not written
                                        // here; they are compared with the cell's parameter id by
                                        // GetHashCode.
                                        if (
                                            BuiltInParameter.ELEM_FAMILY_PARAM.GetHashCode() !=
                                            elementHyperlink.GetHashCode())
                                        {
                                            if (
                                                BuiltInParameter.ELEM_TYPE_PARAM.GetHashCode() !=
                                                elementHyperlink.GetHashCode())
                                            {
                                                if (BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM.GetHashCode() !=
                                                    elementHyperlink.GetHashCode())
                                                {
                                                    Parameter p =
                                                        element.GetParameterObj(elementHyperlink);

                                                    if (p == null)
                                                    {
                                                        // A parameter missing on the instance is looked up
                                                        // on the element's type, and the pair
                                                        // typeId::paramId is kept for txtBuffer.
                                                        ElementType elementType = element.GetObjectType();

                                                        p = elementType.GetParameterObj(elementHyperlink);
                                                        if (p != null)
                                                        {
                                                            paramValueCatch = String.Format("{0}::{1}",
                                                                elementType.Id.ToString(),
                                                                p.Id.ToString());
                                                        }
                                                    }

                                                    if (p != null)
                                                    {
                                                        // The current value is formatted through a
                                                        // DataLinkData and compared with the sheet text by
                                                        // IsLike.
                                                        DataLinkData dataLinkData = new DataLinkData(_controller.Doc,p,"0",1,true,true);

                                                        string txtCellText = dataLinkData.Value.ToString();
                                                        if (txtVal.IsLike(txtCellText) == false && !txtBuffer.Contains(paramValueCatch))
                                                        {
                                                            if (paramValueCatch.IsNotEmpty())
                                                            {
                                                                txtBuffer.Add(paramValueCatch);
                                                            }
                                                            // A differing cell of a read-only parameter is
                                                            // marked red instead of written.
                                                            if (p.IsReadOnly == false)
                                                            {
                                                                if (p.StorageType ==
                                                                    StorageType.ElementId)
                                                                {
                                                                    _controller.SetElementIdParameter(element, p,
                                                                        txtVal, sh.Cells[rowId, icol]);
                                                                }
                                                                else
                                                                {
                                                                    Parameters.SetParameterValue(p, txtVal);
                                                                    _controller.MarkCell(sh.Cells[rowId, icol],
                                                                        Color.Green, true);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                _controller.MarkCell(sh.Cells[rowId, icol],
                                                                    Color.Red, true);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    _controller.MarkCell(sh.Cells[rowId, col], Color.Red, true);
                                }
                            }
                            else
                            {
                                // Header rows, and body rows without an element, write the sheet
                                // text straight into the section cell at icol-1 when it differs;
                                // body rows 0 and 1 that do have an element are left unchanged.
                                bool UpperLowerinNameHeaderText = sectionType == SectionType.Body & element == null;
                                bool bodyOrHeaderSection = sectionType == SectionType.Header;
                                
                                int iColDef = icol - 1;
                                sectionData.GetCellType(iRow, iColDef);
                                
                                if (UpperLowerinNameHeaderText | bodyOrHeaderSection)
                                {
                                    try
                                    {
                                        if (!sectionData.GetCellText(iRow,iColDef).IsEqualTo(txtVal))
                                        {
                                            sectionData.SetCellText(iRow, iColDef, txtVal);
                                            _controller.MarkCell(sh.Cells[rowId, icol],
                                                Color.Green, true);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        _controller.Logs.Add(new LogModel(ex.Message,LogLevel.Error));
                                    }
                                
                                }
                            }
                            col++;
                        }
                    }
                    else
                    {
                        // Key schedules map sheet and schedule columns one to one from column 0.
                        for (int icol = 0; icol < sectionData.NumberOfColumns; icol++)
                        {
                            ElementId a = sectionData.GetCellParamId(iRow,icol);
                            ElementId categId = sectionData.GetCellCategoryId(iRow, icol);
                            Selection.GetFromModel(_doc, categId);
                            
                            var elems = sch.GetScheduleContents();
                            txtValue = ReadCell(sh.Cells[rowId, col]);
                            string txtOriginalVal = sch.GetCellText(sectionType, iRow, icol);

                            // The cell's parameter is sought on the schedule first, then on each
                            // scheduled element and its type. The first whose formatted or value
                            // string equals the cell's current text is kept; otherwise p ends
                            // null.
                            Parameter p = sch.GetParameterFromId(string.Empty, a.ToString());
                            if (p == null && isKeySchedule)
                            {
                                foreach (var sEl in elems )
                                {
                                    p = sEl.GetParameterFromId(string.Empty, a.ToString());
                                    if (p != null)
                                    {
                                        if (p.ParseParameter(_doc,true).IsEqualTo(txtOriginalVal))
                                        {
                                            break;
                                        }
                                        if (p.AsValueString().IsEqualTo(txtOriginalVal))
                                        {
                                            break;
                                        }
                                    }

                                    ElementType et = sEl.GetObjectType();
                                    if (et != null)
                                    {
                                        p = et.GetParameterFromId(string.Empty, a.ToString());
                                    }

                                    if (p != null)
                                    {
                                        if (p.ParseParameter(_doc, true).IsEqualTo(txtOriginalVal))
                                        {
                                            break;
                                        }
                                        if (p.AsValueString().IsEqualTo(txtOriginalVal))
                                        {
                                            break;
                                        }
                                    }

                                    p = null;
                                }
                            }

                            // Unchanged cells and cells reading NEW are left alone.
                            if (txtOriginalVal.IsNotEqualTo(txtValue) & txtValue.IsNotEqualTo("NEW"))
                            {
                                // The body's first row is treated as the column headings; its text
                                // becomes the heading of the field at this column.
                                bool isHeader = (sectionType == SectionType.Body & row == 0);
                                try
                                {
                                    CellType sch1 = sectionData.GetCellType(iRow, icol);
                                    if (isHeader)
                                    {
                                        sch.Definition.GetField(col).ColumnHeading = txtValue;
                                        _controller.MarkCell(sh.Cells[rowId, col], Color.Green, true);
                                    }
                                    else if (sch1 == CellType.Text || sch1 == CellType.CombinedParameter & updateValues)
                                    {
                                        sectionData.SetCellType(iRow, icol, CellType.Text);
                                        sectionData.SetCellText(iRow, icol, txtValue);
                                        _controller.MarkCell(sh.Cells[rowId, col], Color.Green, true);
                                    }
                                    else if ((sch1 == CellType.ParameterText && p != null) & updateValues)
                                    {
                                        // Parameter values are set in their own sub-transaction,
                                        // committed on success and rolled back on failure.
                                        using(var mst = new MySubTransaction(_controller.Pud.GetDocument()))
                                        {
                                            mst.Start("Set Key Schedule Value");
                                            try
                                            {
                                                Parameters.SetParameterValue(p, txtValue);
                                                _controller.MarkCell(sh.Cells[row, col], Color.Green, true);
                                                mst.Commit();
                                            }
                                            catch (Exception ex)
                                            {
                                                mst.RollBack();
                                                _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                                                _controller.MarkCell(sh.Cells[row, col], Color.Red, true);
                                            }

                                        }

                                        _controller.MarkCell(sh.Cells[rowId, col], Color.Green, true);

                                    }
                                }
                                catch (Exception ex)
                                {
                                    _controller.MarkCell(sh.Cells[rowId, col], Color.Red, true);
                                    _controller.Logs.Add(new LogModel(ex.Message,
                                        LogLevel.Error));
                                }
                            }
                            col++;
                        }
                    }
                }
                
                // Looks one sheet row ahead: in the first key-schedule pass, a NEW in column 0 of
                // the next row inserts a row at the end of the body and raises rows, so the loop
                // reaches the new row.
                var txtCurNext = ReadCell(sh.Cells[rowId + 1, 0]);

                if (sectionType == SectionType.Body & isKeySchedule & txtCurNext.IsEqualTo("NEW") & updateValues == false)
                {
                    using (var st = new MySubTransaction(_controller.Pud.GetDocument()))
                    {
                        st.Start("Create new row in key schedule.");
                        try
                        {
                            sectionData.InsertRow(sectionData.NumberOfRows);
                            sch.UpdateGraphics(_doc);
                            st.Commit();
                        }
                        catch (Exception ex)
                        {
                            _controller.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                            st.RollBack();
                        }
                    }
                    rows++;
                }
                row++;
            }

        }

        /// <summary>
        /// Freezes the first two columns and the three header rows.
        /// </summary>
        private void FreezeMaterialPanes(SpreadsheetGear.IWorksheet sh)
        {
            sh.WindowInfo.SplitColumns = 2;
            sh.WindowInfo.SplitRows = 3;
            sh.WindowInfo.FreezePanes = true; 
        }

        /// <summary>
        /// Freezes the id, family and type columns and the three header rows.
        /// </summary>
        private void FreezeInstancePanes(SpreadsheetGear.IWorksheet sh)
        {
            sh.WindowInfo.SplitColumns = 3;
            sh.WindowInfo.SplitRows = 3;
            sh.WindowInfo.FreezePanes = true;  
        }

        private void FreezeTypePanes(SpreadsheetGear.IWorksheet sh)
        {
            sh.WindowInfo.SplitColumns = 3;
            sh.WindowInfo.SplitRows = 3;
            sh.WindowInfo.FreezePanes = true;
        }

        /// <summary>
        /// Returns the sheet a Refresh method fills, named by GetSheetName. A sheet with that name
        /// is cleared after an info message and reused in place. Otherwise the sheet at index
        /// sheetCount is reused when the view's workbook has exactly sheetCount + 1 sheets, and a
        /// sheet is added in all other cases. The new sheet is moved to the front and renamed, so
        /// newly made sheets appear leftmost.
        /// </summary>
        private SpreadsheetGear.IWorksheet GetSheet(SpreadsheetGear.IWorkbook wbk, int sheetCount, string sheetName, string suffix)
        {
            string name = GetSheetName(sheetName, suffix);

            for (int i = 0; i < wbk.Worksheets.Count; i++)
            {
                if (wbk.Worksheets[i].Name.IsEqualTo(name))
                {
                    Messages.ShowInfo("Exists".Translate(),"Worksheet already exists and will be overwritten.".Translate());
                    wbk.Worksheets[i].Cells.Clear();
                    return wbk.Worksheets[i]; 
                }
            }

            SpreadsheetGear.IWorksheet tmp;
            // The count comes from the view's active workbook, which every caller sets to wbk
            // beforehand; RefreshMaterials passes 0, so a workbook with just its starting sheet
            // reuses that sheet.
            if (xlsInst.ActiveWorkbook.Sheets.Count == sheetCount + 1)
            {
                tmp = wbk.Worksheets[sheetCount];    
            }
            else
            {
                tmp = wbk.Worksheets.Add();    
            }
            
            
            tmp.MoveBefore(wbk.Sheets[0]);
            tmp.Name = name;

            return tmp;
        }

        /// <summary>
        /// Makes a valid worksheet name: Excel allows at most 31 characters and none of [ ] * / : ?
        /// \. A long name loses its spaces and is cut to 31. With a suffix the name is shortened so
        /// name, space and suffix fit: a 30-character name without spaces plus suffix Types becomes
        /// 24 characters, a space and Types, 30 in all. Brackets become parentheses and the other
        /// characters hyphens.
        /// </summary>
        private string GetSheetName(string sheetName, string suffix)
        {
            string newSheetName = sheetName;
            if (newSheetName.Length > 31)
            {
                // Spaces are removed first, so a slight overrun can fit without cutting
                // characters.
                newSheetName = newSheetName.Replace(" ", "");
                if (newSheetName.Length > 31)
                {
                    newSheetName = newSheetName.Substring(0, 31);
                }
            }

            if (suffix.Length > 0)
            {
                if ((suffix.Length + 1 + newSheetName.Length) > 31)
                {
                    newSheetName = newSheetName.Replace(" ", "");
                    newSheetName = newSheetName.Substring(0, newSheetName.Length -1 - suffix.Length).AddSpace().ConcatWith(suffix);
                }
                else
                {
                    newSheetName = newSheetName.AddSpace().ConcatWith(suffix);
                }
            }

            newSheetName = newSheetName.Replace("[", "(");
            newSheetName = newSheetName.Replace("]", ")");
            newSheetName = newSheetName.Replace("*", "-");
            newSheetName = newSheetName.Replace("/", "-");
            newSheetName = newSheetName.Replace(":", "-");
            newSheetName = newSheetName.Replace("?", "-");
            newSheetName = newSheetName.Replace("\\", "-");

            return newSheetName;
        }

        /// <summary>
        /// Reads the value at row in the column whose cell text equals columnName, found by a
        /// whole-value search by rows starting after cell (3, 1); returns empty when no such cell
        /// is found. GetInstance uses it for Location.X/Y/Z of new elements.
        /// </summary>
        private string ReadCell(SpreadsheetGear.IWorksheet sh, int row, string columnName)
        {
            SpreadsheetGear.IRange r = sh.Cells.Find(columnName, sh.Range[3, 1], SpreadsheetGear.FindLookIn.Values, SpreadsheetGear.LookAt.Whole, SpreadsheetGear.SearchOrder.ByRows, SpreadsheetGear.SearchDirection.Next, false);
            if (r != null)
            {
                return ReadCell(sh.Cells[row, r.Column]);
            }

            return string.Empty;
        }

        /// <summary>
        /// A null cell value reads as an empty string, which the Apply loops take as the end of
        /// rows or columns.
        /// </summary>
        private string ReadCell(SpreadsheetGear.IRange range)
        {
            if ((range.Value) != null)
            {
                return range.Value.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Selects the first sheet, which after GetSheet's moves is the sheet made last.
        /// </summary>
        private void SelectFirstSheet()
        {
            var sh = xlsInst;
            sh.GetLock();
            try
            {
                xlsInst.ActiveWorkbook.Sheets[0].Select();
            }
            finally
            {
                sh.ReleaseLock();
            }
        }

        /// <summary>
        /// Writes the three header cells of a column: r1 (row 2) gets the parameter name, r2 (row
        /// 0) the GUID when there is one and r3 (row 1) the group. All three are bold on a
        /// yellow-green fill.
        /// </summary>
        private void HeaderCell(SpreadsheetGear.IRange r1, string txt, SpreadsheetGear.IRange r2, string guid, SpreadsheetGear.IRange r3, string group)
        {
            #region normal
            r1.Font.Color = Color.White;
            r1.Font.Bold = true;
            
            r1.Interior.Color = Color.YellowGreen;

            r1.Value = txt;

            r2.Font.Color = Color.GreenYellow;
            r2.Font.Bold = true;

            r2.Interior.Color = Color.YellowGreen;

            r3.Font.Color = Color.White;
            r3.Font.Bold = true;

            r3.Interior.Color = Color.YellowGreen;
            if (guid.Length > 0)
            {
                r2.Value = guid.ToString();
            }
            r3.Value = group;
            #endregion
        }

        private void WriteLockedCell(SpreadsheetGear.IRange r, string txt)
        {
            r.Interior.Color = Color.LightGray;
            r.Value = txt;
        }

        private void WriteParameterCell(SpreadsheetGear.IRange r, string txt)
        {
            ParameterCell(r, txt, true,false);
        }

        /// <summary>
        /// Writes one value cell. With the controller's NumbersAsText the cell is formatted as text
        /// first, so numeric strings stay as given. Non-editable cells get a light gray fill and
        /// editable ones a transparent fill. Material cells also get a drop-down list from
        /// _materialValidationRange in warning style with ShowError off, so names outside the list
        /// are still accepted.
        /// </summary>
        private void ParameterCell(SpreadsheetGear.IRange r, string txt, bool editable, bool isMaterial)
        {
            if (_controller.NumbersAsText)
            {
                r.NumberFormat = "@";
            }
            r.Value = txt;
            if (editable == false)
            {
                r.Interior.Color = Color.LightGray;
            }
            else
            {
                r.Interior.Color = Color.Transparent;
            }
            if (isMaterial)
            {
                r.Validation.Add(SpreadsheetGear.ValidationType.List, SpreadsheetGear.ValidationAlertStyle.Warning, SpreadsheetGear.ValidationOperator.None,_materialValidationRange,"");
                r.Validation.ShowError = false;
            }
        }

        /// <summary>
        /// Plum marks a cell whose row has no value for this column's parameter.
        /// </summary>
        private void NoParameterCell(SpreadsheetGear.IRange r)
        {
            r.Interior.Color = Color.Plum;
        }

        /// <summary>
        /// Reads the apply inputs for one column: the name from row 2, the GUID from row 0 and the
        /// value at row. In each Apply method that calls it, an empty name ends the column walk.
        /// </summary>
        private void GetRow(SpreadsheetGear.IWorksheet sh, int col, int row, out string paramName, out string paramValue,out string guid)
        {
            paramName = ReadCell(sh.Cells[2,col]);
            guid = ReadCell(sh.Cells[0,col]);
            paramValue = ReadCell(sh.Cells[row, col]);
        }

        #region Auto Complete

        /// <summary>
        /// Autocomplete list: the keywords SELECT and FROM plus every category name, sorted.
        /// </summary>
        private string[] GetAutoCompleteValues()
        {
            var l = new List<string>();
            l.Add("select".ToUpper());
            l.Add("from".ToUpper());
            foreach (var c in GetCategories())
            {
                l.Add(c.CategoryNameProperty);
            }

            return l.OrderBy(s => s).ToArray();

        }

        /// <summary>
        /// Shared access to the category list; the form is created once, so picker, autocomplete
        /// and parsing use the same list.
        /// </summary>
        private List<CategoryData2> GetCategories()
        {
            if (_categoryForm == null)
            {
                _categoryForm = new DataLinkCategoryForm(_uiapp);
            }

            return _categoryForm.Categories;
        }

        #endregion

        /// <summary>
        /// Rebuilds the preset entries after the fixed items. Old entries are removed from the end
        /// backwards, each with its click handler detached first, then one item per preset is added
        /// with its query in Tag.
        /// </summary>
        private void LoadPresets()
        {
            if (radBtnPresets.Items.Count > 5)
            {
                // Removing from the highest index keeps the lower indices valid while items go.
                for (int i = radBtnPresets.Items.Count - 1; i >= 5; i--)
                {
                    radBtnPresets.Items[i].Click -= BIMQLPreset_Click;
                    radBtnPresets.Items.RemoveAt(i);
                }
            }

            foreach (var m in _controller.UiModel.Presets)
            {
                int item = radBtnPresets.Items.Add(new RadMenuItem { Name = m.Name, Tag = m.Command, Text = m.Name });
                radBtnPresets.Items[item].Click += BIMQLPreset_Click;
            }
        }

        /// <summary>
        /// Adds one item per controller schedule with SELECT * FROM Schedule(name) in Tag. The
        /// schedule of the active view is listed disabled, with a note and no click handler;
        /// read-only schedules are labelled but stay clickable.
        /// </summary>
        private void LoadSchedules()
        {
            foreach (var sKeyValuePair in _controller.Schedules)
            {
                string b = string.Format("SELECT * FROM Schedule({0})", sKeyValuePair.Key);
                if (sKeyValuePair.Value.Id == _controller.ActiveView.Id)
                {
                    var item = radBtnSchedules.Items.Add(new RadMenuItem
                    {
                        Name = sKeyValuePair.Key,
                        Tag = b,
                        Text = string.Format("{0} ({1})", sKeyValuePair.Key, "active schedule can not be modified")
                    });
                    radBtnSchedules.Items[item].Enabled = false;
                }
                else
                {
                    string t = sKeyValuePair.Key;
                    if (_controller.IsScheduleReadOnly(sKeyValuePair.Key))
                    {
                        t = string.Format("{0} (read only)".Translate(), sKeyValuePair.Key);
                    }
                    var item = radBtnSchedules.Items.Add(new RadMenuItem { Name = sKeyValuePair.Key, Tag = b, Text = t });
                    radBtnSchedules.Items[item].Click += BIMQLSchedule_Click;
                }
            }
        }

        #region Instance Methods

        /// <summary>
        /// Resolves the type for one row of a types sheet. For NEW, the category is the one whose
        /// GetSheetName with the Types suffix equals the sheet name. The type named in column 2 is
        /// then made by duplicating the first symbol of the family named in column 1. If that
        /// family already has a symbol with that name, a warning is logged and the list stays
        /// empty, so the row is skipped. Any other value is read as an id and looked up.
        /// </summary>
        internal List<Element> GetType(SpreadsheetGear.IWorksheet sh, string typeId, int row)
        {
            List<Element> elems = new List<Element>();
            if (typeId.IsEqualTo("NEW"))
            {
                var cat = GetCategories().Where(c => GetSheetName(c.CategoryNameProperty,_typesConst).IsEqualTo(sh.Name)).FirstOrDefault();
                if (cat != null)
                {
                    var famName = ReadCell(sh.Cells[row, 1]);
                    var typeName = ReadCell(sh.Cells[row, 2]);
                    var fam = _doc.GetFamily(famName);
                    if (fam != null)
                    {
                        FamilySymbol first = null;
                        foreach (FamilySymbol fs in fam.GetFamilySymbols())
                        {
                            if (first == null)
                            {
                                first = fs;
                            }

                            if (fs.Name.IsEqualTo(typeName))
                            {
                                _controller.Logs.Add(new LogModel(string.Format(Locale._T("Type for family {0} alredy exists: {1}"),famName,typeName),LogLevel.Warning));
                                return elems;
                            }
                        }

                        if (first != null)
                        {
                            elems.Add(first.Duplicate(typeName));    
                        }
                    }
                }
            }
            else
            {
                elems = Selection.GetById(_doc, new[] { (new ElementId(typeId.ToInt(-1))) });
            }
            return elems;
        }

        /// <summary>
        /// Resolves the element for one row of an instance sheet. NEW creates one inside a
        /// committed sub-transaction, chosen by category: a sheet named after column 2, a room or
        /// area at the Location.X/Y/Z cells, or a level from CreateLevel(0) named after column 2.
        /// For any category mapping to a built-in category, a family instance of the symbol named
        /// in column 2 is placed at that point; these checks are not exclusive. Any other value is
        /// taken as an id.
        /// </summary>
        internal List<Element> GetInstance(SpreadsheetGear.IWorksheet sh, string elemId, int row, bool applyLocation)
        {
            List<Element> elems = new List<Element>();
            if (elemId.IsEqualTo("NEW"))
            {
                using (var st = new MySubTransaction(_controller.Doc))
                {
                    st.Start("BIMQL: Create New Instance");

                    // The sheet name must equal the category name here, so a category whose name
                    // GetSheetName shortens or alters is not found and nothing is created.
                    var cat = GetCategories().Where(c => c.CategoryNameProperty.IsEqualTo(sh.Name)).FirstOrDefault();
                    if (cat != null)
                    {
                        var typeName = ReadCell(sh.Cells[row, 2]);

                        if (cat.CategoryObj.Id.GetHashCode() == BuiltInCategory.OST_Sheets.GetHashCode())
                        {
                            var elem = _doc.CreateNewSheet(typeName);
                            if (elem != null)
                            {
                                elems.Add(elem);
                            }
                        }

                        if (cat.CategoryObj.Id.GetHashCode() == BuiltInCategory.OST_Rooms.GetHashCode())
                        {
                            var xString = ReadCell(sh, row, "Location.X");
                            var yString = ReadCell(sh, row, "Location.Y");
                            var zString = ReadCell(sh, row, "Location.Z");
                            
                            double x;
                            double y;
                            double z;
                            _controller.Pud.GetProjectLength(xString, yString, zString, out x, out y, out z);

                            var pointLocation = new XYZ(x, y, z);

                            // The room goes on the level that GetLevelByPoint picks for the point,
                            // placed at its X and Y.
                            Level level = _controller.Doc.GetLevelByPoint(pointLocation);
                            var r = _controller.Doc.Create.NewRoom(level,new UV(pointLocation.X,pointLocation.Y));
                            elems.Add(r);
                            _controller.NewInstances.Add(r);
                        }

                        if (cat.CategoryObj.Id.GetHashCode() == BuiltInCategory.OST_Areas.GetHashCode())
                        {
                            var xString = ReadCell(sh, row, "Location.X");
                            var yString = ReadCell(sh, row, "Location.Y");
                            var zString = ReadCell(sh, row, "Location.Z");

                            double x;
                            double y;
                            double z;
                            _controller.Pud.GetProjectLength(xString, yString, zString, out x, out y, out z);

                            // Areas need an area view, picked by GetAreaView from Z; without one
                            // no area is created.
                            var av = _controller.Doc.GetAreaView(z);
                            if (av != null)
                            {
                                var pointLocation = new XYZ(x, y, z);

                                var a = _controller.Doc.Create.NewArea(av, new UV(pointLocation.X, pointLocation.Y));
                                elems.Add(a);
                                _controller.NewInstances.Add(a);
                            }
                        }

                        if (cat.CategoryObj.Id.GetHashCode() == BuiltInCategory.OST_Levels.GetHashCode())
                        {
                            var elem = _controller.Doc.CreateLevel(0);
                            elem.Name = typeName;
                            elems.Add(elem);
                        }

                        var cg = cat.CategoryObj.ToBuiltinCategory();
                        if (cg != BuiltInCategory.INVALID)
                        {
                            var l =
                                _controller.Doc.GetFamilySymbols(cg).Where(
                                    s => s.Name.IsEqualTo(typeName)).FirstOrDefault() as FamilySymbol;

                            if (l != null)
                            {
                                var xString = ReadCell(sh, row, "Location.X");
                                var yString = ReadCell(sh, row, "Location.Y");
                                var zString = ReadCell(sh, row, "Location.Z");
                                
                                double x;
                                double y;
                                double z;
                                _controller.Pud.GetProjectLength(xString, yString, zString, out x, out y, out z);

                                var pointLocation = new XYZ(x, y, z);
                                // The symbol is activated before placing, since Revit places only
                                // active symbols.
                                l.ActivateSymbol();

                                var familyInst = _controller.Doc.Create.NewFamilyInstance(pointLocation, l, StructuralType.NonStructural);
                                elems.Add(familyInst);
                            }
                        }
                        
                    }


                    st.Commit();
                }
            }
            else
            {
                elems = Selection.GetById(_doc, new[] { (new ElementId(elemId.ToInt(-1))) });
                var famName = ReadCell(sh.Cells[row, 1]);
                var typeName = ReadCell(sh.Cells[row, 2]);
                foreach (Element el in elems)
                {
                    var fi = el as FamilyInstance;
                    if (fi != null)
                    {
                        // A family instance whose type or family differs from columns 1 and 2 is
                        // switched to the matching symbol when one exists, before ApplyInstance
                        // writes any parameter.
                        if (fi.Symbol.Name.IsNotEqualTo(typeName) || fi.Symbol.Family.Name.IsNotEqualTo(famName))
                        {
                            var cg = fi.Category.ToBuiltinCategory();
                            var l =
                                _controller.Doc.GetFamilySymbols(cg).Where(
                                    s => s.Name.IsEqualTo(typeName) && ((FamilySymbol)s).Family.Name.IsEqualTo(famName)
                                    ).FirstOrDefault() as FamilySymbol;
                            
                            if (l != null)
                            {
                                fi.Symbol = l;
                            }
                        }
                    }
                }
            }

            return elems;
        }

        internal List<Element> GetScheduleElement(SpreadsheetGear.IWorksheet sh)
        {
            List<Element> elems = new List<Element>();

            return elems;
        }

        #endregion

        /// <summary>
        /// Moves each selected column one place left. A column is inserted before it, the column
        /// that the insert pushed right is copied into the new one, and the pushed column is
        /// deleted. With C selected, a column is inserted at B, C's content now at D is copied into
        /// B, and D is deleted, so the old B follows it. Nothing moves when the selection starts at
        /// column A.
        /// </summary>
        private void radBtnMoveLeft_Click(object sender, EventArgs e)
        {
            var sh = xlsInst;
            sh.GetLock();
            try
            {
                var wbk = xlsInst.ActiveWorkbook;
                var active = wbk.ActiveWorksheet;

                // Columns go left to right, so each moved column lands next to the one moved
                // before it.
                for (int i = 0; i <= sh.RangeSelection.Columns.Count - 1; i++)
                {
                    if (sh.RangeSelection[0, 0].Column >= 1)
                    {
                        SpreadsheetGear.IRange sel = sh.RangeSelection.Columns[0, i];
                        active.Cells[sel.Row, sel.Column - 1].EntireColumn.Insert();
                        sel.Offset(0, 1).EntireColumn.Copy(active.Cells[sel.Row, sel.Column - 1].EntireColumn);
                        sel.Offset(0, 1).EntireColumn.Delete();
                    }
                }
                if (sh.RangeSelection[0, 0].Column >= 1)
                {
                    sh.RangeSelection.Offset(0, -1).Select();
                }
            }
            finally
            {
                sh.ReleaseLock();
            }
        }

        /// <summary>
        /// Moves each selected column one place right: a column is inserted two places right, the
        /// column is copied into it and then deleted. With B selected, B is copied into the new D
        /// and ends up at C after the delete. Columns go right to left so an earlier move does not
        /// shift a column still to be moved; afterwards the selection follows right.
        /// </summary>
        private void radBtnMoveRight_Click(object sender, EventArgs e)
        {
            
            var sh = xlsInst;
            sh.GetLock();
            try
            {
                var wbk = xlsInst.ActiveWorkbook;
                var active = wbk.ActiveWorksheet;

                for (int i = sh.RangeSelection.Columns.Count - 1; i >= 0; i--)
                {
                    SpreadsheetGear.IRange sel = sh.RangeSelection.Columns[0, i];
                    active.Cells[sel.Row, sel.Column + 2].EntireColumn.Insert();
                    sel.EntireColumn.Copy(active.Cells[sel.Row, sel.Column + 2].EntireColumn);
                    sel.EntireColumn.Delete();
                }

                sh.RangeSelection.Offset(0, 1).Select();
            }
            finally
            {
                sh.ReleaseLock();
            }
        }

        /// <summary>
        /// Hands Ctrl+F to the sheet through SendShortcut.
        /// </summary>
        private void radBtnFind_Click(object sender, EventArgs e)
        {
            this.SendShortcut("^f");
        }

        private void radBtnFindReplace_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Focuses the sheet, then queues the keys with SendKeys, where ^ stands for Ctrl, so they
        /// reach the focused sheet as normal key input.
        /// </summary>
        private void SendShortcut(string shortcut)
        {
            var sh = xlsInst;
            sh.GetLock();
            
            try
            {
                sh.Focus();
                SendKeys.Send(shortcut);
                var wbk = xlsInst.ActiveWorkbook;
            }
            finally
            {
                sh.ReleaseLock();
            }
        }
    }
}
