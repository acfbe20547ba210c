/*
 * Dialog for a Revit family document that lists the family's editable parameters and the
 * definitions of the loaded shared parameter file, and lets the user change the checked
 * parameters. FillData reads both sources into _params and _shared, sorts them, and binds them to
 * the trees tvt and tvt3. Each action clears _logs, walks the checked tree nodes, maps each node's
 * BindingIndex back into the bound list, and calls FamilyManager or the library helpers. It then
 * calls FillData again so the lists and the trees match the family, and shows any log entries.
 * Because BindingIndex indexes the sorted lists, a change to the family without a following
 * FillData leaves nodes pointing at the wrong entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using Autodesk.Revit.UI;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.Models;

namespace Altavan.RevitXT.BELNETRO
{
    /// <summary>
    /// Form for managing the parameters of a family.
    /// </summary>
    public class FamilyParameterForm : System.Windows.Forms.Form
    {
        #region Data Members

        /// <summary>
        /// Source of the active document and of the application's shared parameter file name, which
        /// FillData shows in the text box.
        /// </summary>
        private UIApplication _uiapp = null;
        /// <summary>
        /// Captured once in the constructor. Every action goes through its FamilyManager, so the
        /// active document is expected to be a family.
        /// </summary>
        private Autodesk.Revit.DB.Document _doc = null;
        
        /// <summary>
        /// Editable family parameters, sorted by group and then by name, and bound to tvt. A node's
        /// BindingIndex is a position in this list. FillData replaces it, btnImport_Click appends
        /// to it, and btnImportJson_Click reassigns it.
        /// </summary>
        private List<ParameterData> _params = null;
        /// <summary>
        /// Passed by ref into the ParameterUtils helpers, so a helper may replace this instance.
        /// </summary>
        private RevitXT.Library.SharedParameters _sharedParams;
        /// <summary>
        /// Definitions from the loaded shared parameter file, sorted by name and bound to tvt3. It
        /// is empty when no definition file is loaded.
        /// </summary>
        private List<SharedParameterData> _shared = null;
        
        /// <summary>
        /// Passed by ref into MakeShared and ImportJsonDefinition, so a group chosen for one
        /// parameter can carry over to the next parameter in the same run. UpgradeSelected clears
        /// it at the start of every call, including each recursive call.
        /// </summary>
        private string _defaultGroup = string.Empty;
        
        /// <summary>
        /// Messages for the current action. It is passed by ref into library helpers, emptied by
        /// ClearLogs when an action starts, and shown by ShowLogs when it ends.
        /// </summary>
        private List<LogModel> _logs = new List<LogModel>();
        // Column index     Definition                        Column name
        // 0                Parameter name                    ParameterName
        // 1                Instance                          InstanceColumn
        // 2                Shared                            SharedColumn
        // 3                BuiltIn                           BuiltinColumn
        // 4                IsReadOnly                        ReadOnlyColumn
        // 5                HasFormula                        FormulaColumn

        #endregion //Data Members


        #region Constructors
        /// <summary>
        /// Constructor for the Form.
        /// Sets the data our main form will reference.
        /// </summary>
        public FamilyParameterForm(UIApplication uiapp)
        {
            // Must run first, because every following step reads controls that it creates.
            InitializeComponent();
            
            ControlLocalizator.Localize(this);

            // The form's Tag holds the untranslated title, so the caption is translated from it
            // after the controls are localized.
            this.Text = Locale._T((string)this.Tag);
            
            WindowHandle.FixDisplayScaling(this);
            
            _uiapp = uiapp;
            // Only the active document at construction time is used. Switching documents later
            // does not retarget the form.
            _doc = uiapp.ActiveUIDocument.Document;

            // Created before FillData, because FillData reads its DefFile to fill the shared
            // definition tree.
            _sharedParams = new SharedParameters(_uiapp);

            // Both trees accept multi-selection of any node, group headers included.
            tvt.TreeView.MultiSelect = true;
            tvt.TreeView.MultiSelectRule = DevComponents.AdvTree.eMultiSelectRule.AnyNode;
            tvt3.TreeView.MultiSelect = true;
            tvt3.TreeView.MultiSelectRule = DevComponents.AdvTree.eMultiSelectRule.AnyNode;

            FillData();
            
            // Tab pages were added in the order Available, Export Shared, Import Shared, so index
            // 1 is the empty Export Shared page. Clearing its Parent removes it, which leaves two
            // tabs.
            tabControl1.TabPages[1].Parent = null;

            // Both buttons stay wired to their handlers but cannot be reached from the visible
            // form.
            btnGroup.Visible = false;
            btnCompare.Visible = false;
        }
        #endregion //Constructors

        #region Event Handlers

        /// <summary>
        /// Event handler for FormClosing Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FamilyParameterForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Drops the helper reference when the form closes, whatever the close reason.
            _sharedParams = null;
        }

        /// <summary>
        /// Event handler for OK button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Event handler for the Shared Parameter file text box button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.Title = Locale._T("Browse for Shared Parameter File");
            ofd.DefaultExt = "txt";
            ofd.Filter = Locale._T("Shared Parameter Files (*.txt)|*.txt");
            ofd.AddExtension = true;
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                this.txtFileName.Text = ofd.FileName;
                // After loading the chosen file, FillData rebuilds both trees. FillData also
                // overwrites the text box with the application's SharedParametersFilename.
                _sharedParams.LoadFile(this.txtFileName.Text);
                FillData();
            }
        }
        
        /// <summary>
        /// Upgrade selected Family Parameter to a Shared Parameter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void butUpgrade_Click(object sender, EventArgs e)
        {
            // Checked before any parameter is touched, so nothing changes when the shared
            // parameter file cannot be written.
            if (_sharedParams.IsFileReadOnly())
            {
                Messages.ShowInfo(Locale._T("Read only"), Locale._T("File is read only, please choose different shared parameter file."));
                return;
            }

            this.ClearLogs();

            // Starts at the root collection. UpgradeSelected recurses into the group nodes itself.
            UpgradeSelected(tvt.TreeView.Nodes);

            // Rebinding is needed because making a parameter shared can replace its
            // FamilyParameter, which leaves the old list entries stale.
            FillData();
            this.ShowLogs();
        }
       
        /// <summary>
        /// Convert selected to Instance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInstance_Click(object sender, EventArgs e)
        {
            this.ClearLogs();

            // Per-parameter failures are logged and do not stop the other checked parameters.
            ToInstanceSelected(tvt.TreeView.Nodes);

            FillData();
            this.ShowLogs();
        }
        
        /// <summary>
        /// Convert selected to Type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnType_Click(object sender, EventArgs e)
        {
            this.ClearLogs();

            // Same flow as To Instance, but through MakeType.
            ToTypeSelected(tvt.TreeView.Nodes);

            FillData();
            this.ShowLogs();
        }

        /// <summary>
        /// Event handler for Remove Button.
        /// Removes selected Parameters from the ParameterList
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            this.ClearLogs();

            FamilyManager fm = _doc.FamilyManager;
            
            // Two modes. With no node checked, the user types names or patterns; otherwise the
            // checked parameters are removed.
            if (tvt.TreeView.CheckedNodes.Count == 0)
            {
                InputBox prompt = new InputBox();
                prompt.FormCaption = "Delete parameters".Translate();
                prompt.Text = "Provide parameter names separated by comma. Regular expressions are allowed.".Translate();
                // The prompt starts with a preset list of parameter names that the user can edit
                // before confirming.
                prompt.DefaultValue = "Material secondary,Material main,Region South America,Region Oceania,Region North America,Region Middle East,"
                    + "Region Asia,QR code,Region Antarctica,Region Africa,Nominal width,Nominal height,Manufacturer name,Manufacturer country,"
                    + "Design country,Youtube clip,Product data url,Product certification,Installation instructions,EAN code,Product family, Product group";

                if (prompt.ShowDialog() == DialogResult.OK)
                {
                    if (prompt.InputResponse.IsNotEmpty())
                    {
                        // Entries are not trimmed. The last preset entry keeps its leading space
                        // when it is passed to matching.
                        var nameList = prompt.InputResponse.Split(",");
                        
                        foreach (var name in nameList)
                        {
                            // Each entry is matched against every listed parameter name with
                            // IsMatchingTo, so one entry can remove several parameters.
                            var nameParams = _params.Where(p => p.ParameterName.IsMatchingTo(name)).ToList();

                            if (nameParams.Count == 0)
                            {
                                // An entry that matches nothing only adds a warning; the remaining
                                // entries are still processed.
                                _logs.Add(new LogModel("Parameter not found: " + name, LogLevel.Warning));
                            }
                            else
                            {
                                foreach (var param in nameParams)
                                {
                                    _logs.Add(new LogModel("Removed :" + param.ParameterName, LogLevel.Information));
                                    // The log entry is written before RemoveParameter, so a
                                    // removal that throws still leaves a "Removed" line.
                                    fm.RemoveParameter(param.FamilyParameterObj);
                                }
                            }

                            // Rebuilding after each entry makes the next entry match only
                            // parameters that are still in the family.
                            FillData();
                        }
                    }
                }
            }
            else
            {
                // Walks exactly two levels, group nodes and their parameter children, which
                // matches the grouping set up in FillData.
                foreach (DevComponents.AdvTree.Node parentNode in tvt.TreeView.Nodes)
                {
                    foreach (DevComponents.AdvTree.Node node in parentNode.Nodes)
                    {
                        // A negative BindingIndex means the node has no bound item, so it is
                        // skipped.
                        if (node.Checked && node.BindingIndex >= 0)
                        {
                            ParameterData pd = _params[node.BindingIndex];

                            // Read-only parameters are skipped. A removal that throws is skipped
                            // without a log entry.
                            if (pd != null)
                                if (!pd.IsReadOnly)
                                {
                                    try
                                    {
                                        fm.RemoveParameter(pd.FamilyParameterObj);
                                    }
                                    catch
                                    {
                                    }
                                }
                        }
                    }
                }
            }

            // Runs in both modes, so the tree always reflects what was removed.
            FillData();
            this.ShowLogs();
        }


        /// <summary>
        /// Import selected shared parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, EventArgs e)
        {
            this.ClearLogs();

            // Created lazily, so the options dialog appears only when at least one definition is
            // checked.
            SharedParameterImportForm spf = null;

            FamilyManager fm = _doc.FamilyManager;

            foreach (DevComponents.AdvTree.Node parentNode in tvt3.TreeView.Nodes)
            {
                foreach (DevComponents.AdvTree.Node node in parentNode.Nodes)
                {
                    if (node.Checked && node.BindingIndex >= 0)
                    {
                        // Shown once, at the first checked definition. Its group and instance
                        // choice apply to every checked definition, and cancelling returns before
                        // anything is imported and without showing logs.
                        if (spf == null)
                        {
                            spf = new SharedParameterImportForm();
                            spf.ShowDialog();

                            if (spf.DialogResult != DialogResult.OK)
                                return;   
                        }

                        // Indexes _shared, the list bound to tvt3, not _params.
                        SharedParameterData spd = _shared[node.BindingIndex];

                        if (spd != null)
                        {
                            // A definition whose name already exists in the family is skipped
                            // silently.
                            if (!fm.ParameterExists(spd.ParameterName))
                            {
                                // The helper receives the whole _shared list plus the name and
                                // reports problems through _logs. It returns null when nothing was
                                // added.
                                ParameterData pd = ParameterUtils.ImportSharedParameter(
                                    _doc, _shared, spd.ParameterName, spf.SelectedGroup, spf.IsInstance, ref _logs);
                                
                                // Appended only so _params stays current until the FillData call
                                // below rebuilds it.
                                if (pd != null)
                                    _params.Add(pd);
                            }
                        }
                    }
                }
            }

            // Rebinds both trees so the imported parameters appear under their groups.
            FillData();
            this.ShowLogs();
        }
        
        /// <summary>
        /// Import from JSON
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImportJson_Click(object sender, EventArgs e)
        {
            FamilyManager fm = _doc.FamilyManager;

            OpenFileDialog ofd = new OpenFileDialog();
            
            ofd.Title = Locale._T("Import Parameter Definition");
            ofd.DefaultExt = "json";
            ofd.Filter = Locale._T("Parameter Definition (*.json)|*.json");
            ofd.AddExtension = true;
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                using (var sr = new StreamReader(ofd.FileName))
                {
                    this.ClearLogs();

                    // The parsed model carries the definitions to import plus optional delete,
                    // order-first and order-last name lists and an order direction.
                    var fpm = FamilyProcessModel.LoadJson(sr.ReadToEnd());
                    var list = fpm.ExportList;

                    // Import runs first, then deletion, then reordering. The later steps re-read
                    // the family, so they see the parameters this step added.
                    ParameterUtils.ImportJsonDefinition(this._doc, fm, list, _params, ref _logs, ref this._sharedParams, ref this._defaultGroup);
                    
                    if (fpm.DeleteList != null)
                    {
                        // Re-read because the import changed the family's parameters.
                        _params = RevitXT.Library.Data.ParameterData.GetListOfParameters(this._doc); // SharedParameterGroup is changed
                        var listUnique = new List<Autodesk.Revit.DB.FamilyParameter>();

                        // Names in the delete list that the family does not have are ignored.
                        foreach (var name in fpm.DeleteList)
                        {
                            var p = fm.get_Parameter(name);

                            // Deduplicated by definition name, so a name listed twice is removed
                            // only once.
                            if (p != null)
                                if (listUnique.Where(r => r.Definition.Name.IsEqualTo(p.Definition.Name)).FirstOrDefault() == null) // handle multiple matches
                                    listUnique.Add(p);
                        }

                        foreach (var param in listUnique)
                        {
                            if (param.Definition != null)
                            {
                                this._doc.FamilyManager.RemoveParameter(param);
                            }
                        }
                    }
                    
                    // The final order is the order-first names, then the remaining parameters,
                    // then the order-last names.
                    var newOrder = new List<Autodesk.Revit.DB.FamilyParameter>();

                    // Reordering happens only when at least one of the two order lists is present.
                    if (fpm.OrderFirstList != null || fpm.OrderLastList != null) 
                    {
                        // Fresh list of the parameters not yet placed. Each matched parameter is
                        // taken out of it, so no parameter is placed twice.
                        List<ParameterData> rest = RevitXT.Library.Data.ParameterData.GetListOfParameters(this._doc);                 

                        if (fpm.OrderFirstList != null)
                        foreach (var name in fpm.OrderFirstList)
                        {
                            var pd = rest.Where(p => p.ParameterName.IsEqualTo(name)).FirstOrDefault();

                            if (pd != null)
                            {
                                newOrder.Add(pd.FamilyParameterObj);
                                rest.Remove(pd);
                            }
                        }

                        var newOrderLast = new List<Autodesk.Revit.DB.FamilyParameter>(); // properties -> last

                        if (fpm.OrderLastList != null)
                        foreach (var name in fpm.OrderLastList)
                        {
                            var pd = rest.Where(p => p.ParameterName.IsEqualTo(name)).FirstOrDefault();

                            if (pd != null)
                            {
                                newOrderLast.Add(pd.FamilyParameterObj);
                                rest.Remove(pd);
                            }
                        }

                        // The middle block is sorted by name only for "asc" or "desc". Example:
                        // first [A], last [Z], rest {C, B} with "asc" gives A, B, C, Z. Any other
                        // value keeps the order GetListOfParameters returned.
                        if (fpm.OrderDirection.IsEqualTo("asc"))
                            rest = rest.OrderBy(m => m.ParameterName).ToList();
                        else if (fpm.OrderDirection.IsEqualTo("desc"))
                            rest = rest.OrderByDescending(m => m.ParameterName).ToList();

                        var newOrderRest = new List<Autodesk.Revit.DB.FamilyParameter>();

                        foreach (var pd in rest)
                        {
                            newOrderRest.Add(pd.FamilyParameterObj);
                        }
                        
                        newOrder.AddRange(newOrderRest);
                        newOrder.AddRange(newOrderLast); // properties -> last

                        // Applies the assembled list in one call.
                        fm.ReorderParameters(newOrder);
                    }
                    
                    // Runs only when a file was chosen; cancelling the dialog skips logs and
                    // refresh.
                    FillData();
                    this.ShowLogs();
                }
            }  
        }
        
        /// <summary>
        /// Export to JSON
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportJson_Click(object sender, EventArgs e)
        {
            // Collects the checked, non-read-only parameters into a model that is serialized as
            // JSON.
            var fpm = new FamilyProcessModel();
            
            // Same two-level walk over groups and their parameters as the other handlers.
            foreach (DevComponents.AdvTree.Node parentNode in tvt.TreeView.Nodes)
            {
                foreach (DevComponents.AdvTree.Node node in parentNode.Nodes)
                {
                    if (node.Checked && node.BindingIndex >= 0)
                    {
                        ParameterData pd = _params[node.BindingIndex];

                        if (pd != null)
                            if (!pd.IsReadOnly)
                            {
                                // GetHashCode on an int-based enum returns its numeric value, so
                                // storage type, parameter group and parameter type are written as
                                // numbers rather than names.
                                fpm.ExportList.Add(new ParameterExportModel
                                {
                                    ParameterName = pd.ParameterName,
                                    IsInstance = pd.IsInstance, 
                                    IsShared = pd.IsShared,
                                    Guid = pd.GetGuid(),
                                    Formula = pd.FamilyParameterObj.Formula,
                                    ParameterType = pd.FamilyParameterObj.StorageType.GetHashCode(),
                                    ParameterDefinitionGroup = pd.FamilyParameterObj.Definition.ParameterGroup.GetHashCode(),
                                    ParameterDefinitionType = pd.FamilyParameterObj.Definition.ParameterType.GetHashCode()
                                });
                            }
                    }
                }
            }
            
            // When nothing qualifies, no file dialog opens and no message is shown.
            if (fpm.ExportList.Count > 0)
            {
                SaveFileDialog sfd = new SaveFileDialog();

                sfd.Title = Locale._T("Save Parameter Definition");
                sfd.DefaultExt = "json";
                sfd.Filter = Locale._T("Parameter Definition (*.json)|*.json");
                sfd.AddExtension = true;
                sfd.OverwritePrompt = true;
                sfd.RestoreDirectory = true;

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // The whole JSON text is built first and then written in one call.
                    // StreamWriter replaces an existing file after the overwrite prompt.
                    var json = fpm.GetJson();

                    using (var sw = new StreamWriter(sfd.FileName))
                    {
                        sw.Write(json);
                    }
                }
            }
        }

        /// <summary>
        /// Toggle Formula
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnToFormula_Click(object sender, EventArgs e)
        {
            this.ClearLogs();

            // Each checked parameter either has its formula removed or gets a new formula from a
            // dialog; see ToFormulaSelected.
            ToFormulaSelected(tvt.TreeView.Nodes);

            FillData();
            this.ShowLogs();
        }

        #endregion //Event Handlers

        #region Methods

        private void FillData()
        {
            // Shows the application's current shared parameter file, whichever control last loaded
            // it.
            txtFileName.Text = this._uiapp.Application.SharedParametersFilename;

            // Rebuilt from scratch on every call, which invalidates any BindingIndex taken from
            // the previous binding.
            _params = new List<RevitXT.Library.Data.ParameterData>();
            
            foreach (FamilyParameter fp in this._doc.FamilyManager.Parameters)
            {
                ParameterData pd = new ParameterData(fp);
                
                // Only parameters whose CanChangeValue is true are listed. Others never appear in
                // the tree and cannot be acted on here.
                if (pd.CanChangeValue)
                    this._params.Add(pd);
            }
            
            // Sorting has to happen before binding, because node BindingIndex values refer to
            // positions in this sorted list.
            _params = _params.OrderBy(p => p.ParameterGroup).ThenBy(p => p.ParameterName).ToList();

            tvt.TreeView.BeginUpdate();
            tvt.TreeView.DataSource = _params;
            // Each listed property becomes a column, seven in all.
            tvt.TreeView.DisplayMembers = "ParameterName,InstanceColumn,SharedColumn,BuiltinColumn,ReadOnlyColumn,FormulaColumn,TypeColumn";
            // Grouping by ParameterGroup makes one parent node per group with the parameters as
            // children. That is why the handlers walk two levels.
            tvt.TreeView.GroupingMembers = "ParameterGroup";
            tvt.TreeView.Columns[1].Text = "Instance Parameter";
            tvt.TreeView.Columns[2].Text = "Shared Parameter";
            // The first column gets two width units and each other column one, eight units for
            // seven columns. Example: a 830-pixel tree gives (800 / 8) = 100, so 200 for the name
            // column and 100 for each other column, using integer division.
            int multiplier = 2;
            foreach (DevComponents.AdvTree.ColumnHeader column in tvt.TreeView.Columns)
            {
                column.Width.Absolute = ((tvt.TreeView.Width - 30) / 8) * multiplier; // total width is ~8
                multiplier = 1;
            }
            tvt.TreeView.EndUpdate();
            
            _shared = new List<SharedParameterData>();

            // tvt3 is rebound only when a definition file is loaded.
            if (_sharedParams.DefFile != null)
            {
                // Every definition of every group in the file is flattened into one list and
                // regrouped by GroupName in the tree.
                foreach (Autodesk.Revit.DB.DefinitionGroup group in _sharedParams.DefFile.Groups)
                {
                    foreach (Autodesk.Revit.DB.Definition definition in group.Definitions)
                    {
                        _shared.Add(new SharedParameterData(definition));
                    }
                }

                _shared = _shared.OrderBy(s => s.ParameterName).ToList();

                tvt3.TreeView.BeginUpdate();
                tvt3.TreeView.DataSource = _shared;
                tvt3.TreeView.DisplayMembers = "ParameterName,GroupName";
                tvt3.TreeView.GroupingMembers = "GroupName";
                tvt3.TreeView.EndUpdate();
            }
        }
        
        /// <summary>
        /// Depth-first: a node's children are handled before the node itself, at any depth.
        /// </summary>
        private void UpgradeSelected(DevComponents.AdvTree.NodeCollection nc)
        {
            _defaultGroup = string.Empty;
            
            FamilyManager fm = _doc.FamilyManager;
            
            foreach (DevComponents.AdvTree.Node node in nc)
            {
                if (node.HasChildNodes)
                    UpgradeSelected(node.Nodes);

                if (node.Checked && node.BindingIndex >= 0)
                {
                    ParameterData pd = _params[node.BindingIndex];

                    // Read before MakeShared, which returns the ParameterData used from then on.
                    // The formula is then set again on the returned parameter.
                    string formula = pd.FamilyParameterObj.Formula;

                    // Only non-shared, non-read-only parameters are converted; the rest are
                    // skipped without a log entry.
                    if (pd != null)
                        if (!pd.IsShared)
                            if (!pd.IsReadOnly)
                            {
                                pd = ParameterUtils.MakeShared(_doc, pd, pd.ParameterName, ref _logs, ref this._sharedParams, ref _defaultGroup);

                                if (formula.IsNotEmpty())
                                    fm.SetFormula(pd.FamilyParameterObj, formula);
                            }
                }
            }
        }

        /// <summary>
        /// Recursive like UpgradeSelected. Each failure is logged as an error and the walk goes on.
        /// </summary>
        private void ToInstanceSelected(DevComponents.AdvTree.NodeCollection nc)
        {
            FamilyManager fm = _doc.FamilyManager;

            foreach (DevComponents.AdvTree.Node node in nc)
            {
                if (node.HasChildNodes)
                    ToInstanceSelected(node.Nodes);

                if (node.Checked && node.BindingIndex >= 0)
                {
                    ParameterData pd = _params[node.BindingIndex];

                    if (pd != null)
                        try
                        {
                            fm.MakeInstance(pd.FamilyParameterObj);
                        }
                        catch (System.Exception ex)
                        {
                            _logs.Add(new LogModel(ex.Message, LogLevel.Error));
                        }
                }
            }
        }
        
        /// <summary>
        /// Moves shared parameters to another group by replacing each one with a renamed copy and
        /// restoring its formula or value. Non-shared parameters are logged and skipped.
        /// </summary>
        private void ToGroupSelected(DevComponents.AdvTree.NodeCollection nc, Autodesk.Revit.DB.BuiltInParameterGroup group)
        {
            FamilyManager fm = _doc.FamilyManager;

            foreach (DevComponents.AdvTree.Node node in nc)
            {
                if (node.HasChildNodes)
                    ToGroupSelected(node.Nodes, group);

                if (node.Checked && node.BindingIndex >= 0)
                {
                    ParameterData pd = _params[node.BindingIndex];
                    
                    if (pd != null)
                    {
                        var temporaryGroupName = "TemporaryParamGroup".Translate();
                        
                        if (!pd.IsShared)
                        {
                            _logs.Add(new LogModel(string.Format("Can not change group for parameter: {0}".Translate(), pd.ParameterName), LogLevel.Warning));

                            continue;
                        }
                        
                        // Name, formula and current-type value are captured first, because the
                        // original parameter is removed below.
                        string name = pd.ParameterName;
                        string formula = pd.FamilyParameterObj.Formula;
                        var value = ParameterExtension.ParseParameter(fm.CurrentType, pd.FamilyParameterObj);
                        string valueString = value.ToString();

                        // The suffix avoids a name clash while the original still exists. For
                        // example, "Width" becomes "Widthreplacing" and is renamed back to "Width"
                        // after the original is removed.
                        FamilyParameter p1 = fm.ReplaceParameter(pd.FamilyParameterObj, name + "replacing", group, pd.IsInstance);

                        fm.RemoveParameter(pd.FamilyParameterObj);
                        fm.RenameParameter(p1, name);

                        ParameterData pdNew = new ParameterData(p1);
                        // The replacement is made shared again, and later calls use the parameter
                        // this returns.
                        ParameterData pdNewShared = ParameterUtils.MakeShared(_doc, pdNew, pdNew.ParameterName, ref _logs, ref this._sharedParams, ref _defaultGroup);

                        // A formula takes precedence. Otherwise the value read from the type that
                        // was current at the start is written into every type.
                        if (formula != null && formula.IsNotEmpty())
                        {
                            fm.SetFormula(pdNewShared.FamilyParameterObj, formula);
                        }
                        else if (valueString != null && valueString.IsNotEmpty())
                        {
                            foreach (Autodesk.Revit.DB.FamilyType type in fm.Types)
                            {
                                // Switching CurrentType lets SetParameter write per type. When the
                                // loop ends, the last type stays current.
                                fm.CurrentType = type;

                                ParameterExtension.SetParameter(fm, _doc, pdNewShared.FamilyParameterObj, value);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Recursive counterpart of ToInstanceSelected that uses MakeType.
        /// </summary>
        private void ToTypeSelected(DevComponents.AdvTree.NodeCollection nc)
        {
            FamilyManager fm = _doc.FamilyManager;

            foreach (DevComponents.AdvTree.Node node in nc)
            {
                if (node.HasChildNodes)
                    ToTypeSelected(node.Nodes);

                if (node.Checked && node.BindingIndex >= 0)
                {
                    ParameterData pd = _params[node.BindingIndex];

                    if (pd != null)
                        try
                        {
                            fm.MakeType(pd.FamilyParameterObj);
                        }
                        catch (System.Exception ex)
                        {
                            _logs.Add(new LogModel(ex.Message, LogLevel.Error));
                        }
                }
            }
        }
        
        private void ToFormulaSelected(DevComponents.AdvTree.NodeCollection nc)
        {
            FamilyManager fm = _doc.FamilyManager;

            // A formula needs at least one family type. The check repeats on each recursive call,
            // so an empty family stops at the top level.
            if (fm.Types.Size == 0)
            {
                Messages.ShowInfo("No Types".Translate(), "Can not set formula if no types exist in a family.".Translate());

                return;
            }

            foreach (DevComponents.AdvTree.Node node in nc)
            {
                if (node.HasChildNodes)
                    ToFormulaSelected(node.Nodes);

                if (node.Checked && node.BindingIndex >= 0)
                {
                    List<string> values = new List<string>();
                    ParameterData pd = _params[node.BindingIndex];

                    // Toggle: an existing formula is cleared by setting it to null, and the dialog
                    // is not shown for that parameter.
                    if (pd.HasFormula)
                    {
                        fm.SetFormula(pd.FamilyParameterObj, null); // Remove formula

                        continue;
                    }
                    
                    if (pd != null)
                    {
                        // The parameter's current value, as a string, becomes the only suggested
                        // choice when it is not empty.
                        var value = ParameterExtension.ParseParameterString(fm.CurrentType, pd.FamilyParameterObj);

                        if (!value.IsEmpty())
                            values.Add(value);
                    }
                    
                    ValueSelectForm valSelectFrom = new ValueSelectForm { Values = values };

                    valSelectFrom.DefaultValue = ParameterExtension.ParseParameterString(fm.CurrentType, pd.FamilyParameterObj);

                    valSelectFrom.Title = string.Format("Formula for parameter: {0}", pd.ParameterName);
                    valSelectFrom.GroupText = "Define Formula".Translate();

                    // Cancel leaves the parameter unchanged. A failure goes to a message box
                    // instead of _logs, and the loop continues.
                    if (valSelectFrom.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            ParameterExtension.SetFormulaValue(fm, pd.FamilyParameterObj, valSelectFrom.SelectedValue);
                        }
                        catch (System.Exception ex)
                        {
                            Messages.ShowError("Exception", ex.Message);
                        }
                    }
                }
            }
        }

        #endregion //Methods

        #region Logs
        private void ClearLogs()
        {
            _logs.Clear();
        }

        /// <summary>
        /// The log window opens only when the current action produced at least one entry.
        /// </summary>
        private void ShowLogs()
        {
            if (_logs != null)
            {
                if (_logs.Count > 0)
                {
                    // A single shared log window instance is reused and its entries are grouped by
                    // type.
                    LogForm lf = LogForm.Instance;
                    lf.GroupByType = true;
                    lf.SetLogs(_logs);
                    lf.Show();
                }
            }
        }
        #endregion //Logs

        /// <summary>
        /// Reuses the import options dialog only to choose a target group; its instance choice is
        /// not used here.
        /// </summary>
        private void btnGroup_Click(object sender, EventArgs e)
        {
            this.ClearLogs();

            SharedParameterImportForm spf = new SharedParameterImportForm();
            spf.ShowDialog();

            if (spf.DialogResult != DialogResult.OK)
                return;

            ToGroupSelected(tvt.TreeView.Nodes, spf.SelectedGroup);

            FillData();
            this.ShowLogs();
        }

        /// <summary>
        /// Compares the family with a JSON definition in both directions and only reports the
        /// differences; the family is not changed.
        /// </summary>
        private void btnCompare_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            
            ofd.Title = Locale._T("Import Parameter Definition");
            ofd.DefaultExt = "json";
            ofd.Filter = Locale._T("Parameter Definition (*.json)|*.json");
            ofd.AddExtension = true;
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                using (var sr = new StreamReader(ofd.FileName))
                {
                    this.ClearLogs();

                    var list = FamilyProcessModel.LoadJson(sr.ReadToEnd()).ExportList;
                    var listUnique = new List<RevitXT.Library.Data.ParameterData>();

                    foreach (var pem in list)
                    {
                        // Matches by name with IsEqualTo. A missing parameter is logged as an
                        // error.
                        var pd = _params.Where(p => p.ParameterName.IsEqualTo(pem.ParameterName)).FirstOrDefault();

                        if (pd == null)
                            _logs.Add(new LogModel($"Parameter not found in family: {pem.ParameterName}", LogLevel.Error));
                        else
                            listUnique.Add(pd);

                        // handle empty formula
                        if (pd != null && pem.Formula.IsNotEmpty() && pd.FamilyParameterObj.Formula.IsEmpty())
                            _logs.Add(new LogModel($"Parameter formula is empty: {pd.ParameterName}", LogLevel.Warning));
                    }

                    // The reverse check runs only when the counts differ. Example: three JSON
                    // names all found in a family of four parameters logs the one parameter that
                    // the JSON does not mention, matched by element id.
                    if (listUnique.Count != _params.Count)
                    {
                        foreach (var pd2 in _params)
                        {
                            var pd = listUnique.Where(p => p.FamilyParameterObj.Id == pd2.FamilyParameterObj.Id).FirstOrDefault();

                            if (pd == null)
                                _logs.Add(new LogModel($"Parameter not found in JSON: {pd2.ParameterName}", LogLevel.Error));
                        }

                    }

                    this.ShowLogs();
                }
            }  
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Toolbar tree on the Available tab, bound to _params by FillData.
        /// </summary>
        private Altavan.Library.Components.TreeViewToolbar tvt;
        private System.Windows.Forms.Button butUpgrade;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnType;
        private System.Windows.Forms.Button btnInstance;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnExportJson;
        private System.Windows.Forms.Button btnImportJson;
        private Altavan.Library.Components.ThreeStateTreeView TreeView;
        /// <summary>
        /// Toolbar tree on the Import Shared tab, bound to _shared by FillData.
        /// </summary>
        private Altavan.Library.Components.TreeViewToolbar tvt3;
        private System.Windows.Forms.Button btnGroup;
        private System.Windows.Forms.Button btnCompare;
        private System.Windows.Forms.Button btnToFormula;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal of the component container, followed by the base form
            // cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It wires each visible button's Click handler and FormClosing, and sets
        /// btnCancel as the form's CancelButton, so Escape closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnToFormula = new System.Windows.Forms.Button();
            this.btnCompare = new System.Windows.Forms.Button();
            this.btnGroup = new System.Windows.Forms.Button();
            this.btnImportJson = new System.Windows.Forms.Button();
            this.btnExportJson = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnType = new System.Windows.Forms.Button();
            this.btnInstance = new System.Windows.Forms.Button();
            this.butUpgrade = new System.Windows.Forms.Button();
            this.tvt = new Altavan.Library.Components.TreeViewToolbar();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnImport = new System.Windows.Forms.Button();
            this.tvt3 = new Altavan.Library.Components.TreeViewToolbar();
            this.TreeView = new Altavan.Library.Components.ThreeStateTreeView(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TreeView)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(699, 637);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Tag = "Close";
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.btnBrowse);
            this.groupBox1.Controls.Add(this.txtFileName);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(769, 40);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "Shared Parameter File";
            this.groupBox1.Text = "Shared Parameter file";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnBrowse.Location = new System.Drawing.Point(729, 12);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(34, 23);
            this.btnBrowse.TabIndex = 1002;
            this.btnBrowse.Tag = "...";
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtFileName.Enabled = false;
            this.txtFileName.Location = new System.Drawing.Point(6, 14);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(713, 20);
            this.txtFileName.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnToFormula);
            this.groupBox2.Controls.Add(this.btnCompare);
            this.groupBox2.Controls.Add(this.btnGroup);
            this.groupBox2.Controls.Add(this.btnImportJson);
            this.groupBox2.Controls.Add(this.btnExportJson);
            this.groupBox2.Controls.Add(this.btnRemove);
            this.groupBox2.Controls.Add(this.btnType);
            this.groupBox2.Controls.Add(this.btnInstance);
            this.groupBox2.Controls.Add(this.butUpgrade);
            this.groupBox2.Controls.Add(this.tvt);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(755, 541);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Tag = "Available Family Parameters";
            this.groupBox2.Text = "Parameters (Instance = (default), Shared = *)";
            // 
            // btnToFormula
            // 
            this.btnToFormula.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnToFormula.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnToFormula.Location = new System.Drawing.Point(656, 106);
            this.btnToFormula.Name = "btnToFormula";
            this.btnToFormula.Size = new System.Drawing.Size(93, 23);
            this.btnToFormula.TabIndex = 11;
            this.btnToFormula.Tag = "Toggle Formula";
            this.btnToFormula.Text = "Toggle Formula";
            this.btnToFormula.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnToFormula.UseVisualStyleBackColor = true;
            this.btnToFormula.Click += new System.EventHandler(this.btnToFormula_Click);
            // 
            // btnCompare
            // 
            this.btnCompare.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCompare.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCompare.Location = new System.Drawing.Point(656, 280);
            this.btnCompare.Name = "btnCompare";
            this.btnCompare.Size = new System.Drawing.Size(93, 23);
            this.btnCompare.TabIndex = 10;
            this.btnCompare.Tag = "Compare";
            this.btnCompare.Text = "Compare";
            this.btnCompare.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCompare.UseVisualStyleBackColor = true;
            this.btnCompare.Click += new System.EventHandler(this.btnCompare_Click);
            // 
            // btnGroup
            // 
            this.btnGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnGroup.Location = new System.Drawing.Point(656, 309);
            this.btnGroup.Name = "btnGroup";
            this.btnGroup.Size = new System.Drawing.Size(93, 23);
            this.btnGroup.TabIndex = 9;
            this.btnGroup.Tag = "To Group";
            this.btnGroup.Text = "To Group";
            this.btnGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnGroup.UseVisualStyleBackColor = true;
            this.btnGroup.Click += new System.EventHandler(this.btnGroup_Click);
            // 
            // btnImportJson
            // 
            this.btnImportJson.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnImportJson.Image = Properties.Resources.import;
            this.btnImportJson.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImportJson.Location = new System.Drawing.Point(656, 251);
            this.btnImportJson.Name = "btnImportJson";
            this.btnImportJson.Size = new System.Drawing.Size(93, 23);
            this.btnImportJson.TabIndex = 8;
            this.btnImportJson.Tag = "Import";
            this.btnImportJson.Text = "Import";
            this.btnImportJson.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnImportJson.UseVisualStyleBackColor = true;
            this.btnImportJson.Click += new System.EventHandler(this.btnImportJson_Click);
            // 
            // btnExportJson
            // 
            this.btnExportJson.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnExportJson.Image = Properties.Resources.export;
            this.btnExportJson.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExportJson.Location = new System.Drawing.Point(656, 222);
            this.btnExportJson.Name = "btnExportJson";
            this.btnExportJson.Size = new System.Drawing.Size(93, 23);
            this.btnExportJson.TabIndex = 7;
            this.btnExportJson.Tag = "Export";
            this.btnExportJson.Text = "Export";
            this.btnExportJson.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnExportJson.UseVisualStyleBackColor = true;
            this.btnExportJson.Click += new System.EventHandler(this.btnExportJson_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnRemove.Image = Properties.Resources.delete_16;
            this.btnRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRemove.Location = new System.Drawing.Point(656, 170);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(93, 23);
            this.btnRemove.TabIndex = 6;
            this.btnRemove.Tag = "Remove";
            this.btnRemove.Text = "Remove";
            this.btnRemove.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnType
            // 
            this.btnType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnType.Image = Properties.Resources.param_type_16;
            this.btnType.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnType.Location = new System.Drawing.Point(656, 77);
            this.btnType.Name = "btnType";
            this.btnType.Size = new System.Drawing.Size(93, 23);
            this.btnType.TabIndex = 5;
            this.btnType.Tag = "To Type";
            this.btnType.Text = "To Type";
            this.btnType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnType.UseVisualStyleBackColor = true;
            this.btnType.Click += new System.EventHandler(this.btnType_Click);
            // 
            // btnInstance
            // 
            this.btnInstance.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnInstance.Image = Properties.Resources.param_instance_16;
            this.btnInstance.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnInstance.Location = new System.Drawing.Point(656, 48);
            this.btnInstance.Name = "btnInstance";
            this.btnInstance.Size = new System.Drawing.Size(93, 23);
            this.btnInstance.TabIndex = 4;
            this.btnInstance.Tag = "To Instance";
            this.btnInstance.Text = "To Instance";
            this.btnInstance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnInstance.UseVisualStyleBackColor = true;
            this.btnInstance.Click += new System.EventHandler(this.btnInstance_Click);
            // 
            // butUpgrade
            // 
            this.butUpgrade.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.butUpgrade.Image = Properties.Resources.param_shared_16;
            this.butUpgrade.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butUpgrade.Location = new System.Drawing.Point(656, 19);
            this.butUpgrade.Name = "butUpgrade";
            this.butUpgrade.Size = new System.Drawing.Size(93, 23);
            this.butUpgrade.TabIndex = 3;
            this.butUpgrade.Tag = "To Shared";
            this.butUpgrade.Text = "To Shared";
            this.butUpgrade.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.butUpgrade.UseVisualStyleBackColor = true;
            this.butUpgrade.Click += new System.EventHandler(this.butUpgrade_Click);
            // 
            // tvt
            // 
            this.tvt.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tvt.TALNENIX_ExpandOnClick = true;
            this.tvt.TALNENIX_ShowCheckBox = true;
            this.tvt.TALNENIX_ShowCheckButtons = true;
            this.tvt.TALNENIX_ShowCheckSelectedButton = false;
            this.tvt.TALNENIX_ShowExpandSelected = true;
            this.tvt.TALNENIX_ShowFilterButton = false;
            this.tvt.TALNENIX_ShowFilterTextBox = false;
            this.tvt.Location = new System.Drawing.Point(6, 19);
            this.tvt.Name = "tvt";
            this.tvt.Size = new System.Drawing.Size(644, 516);
            this.tvt.TabIndex = 2;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 58);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(769, 573);
            this.tabControl1.TabIndex = 6;
            this.tabControl1.Tag = "";
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(761, 547);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Tag = "Available";
            this.tabPage1.Text = "Available";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(675, 547);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Tag = "Export Shared";
            this.tabPage3.Text = "Export Shared";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox3);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(675, 547);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Tag = "Import Shared";
            this.tabPage2.Text = "Import Shared";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnImport);
            this.groupBox3.Controls.Add(this.tvt3);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(669, 541);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Tag = "Available Family Parameters";
            this.groupBox3.Text = "Parameters (Instance = (default), Shared = *)";
            // 
            // btnImport
            // 
            this.btnImport.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnImport.Image = Properties.Resources.import;
            this.btnImport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnImport.Location = new System.Drawing.Point(576, 19);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(87, 23);
            this.btnImport.TabIndex = 3;
            this.btnImport.Tag = "Import";
            this.btnImport.Text = "Import";
            this.btnImport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // tvt3
            // 
            this.tvt3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tvt3.TALNENIX_ExpandOnClick = true;
            this.tvt3.TALNENIX_ShowCheckBox = true;
            this.tvt3.TALNENIX_ShowCheckButtons = false;
            this.tvt3.TALNENIX_ShowCheckSelectedButton = false;
            this.tvt3.TALNENIX_ShowFilterButton = false;
            this.tvt3.TALNENIX_ShowFilterTextBox = false;
            this.tvt3.Location = new System.Drawing.Point(6, 19);
            this.tvt3.Name = "tvt3";
            this.tvt3.Size = new System.Drawing.Size(564, 516);
            this.tvt3.TabIndex = 2;
            // 
            // TreeView
            // 
            this.TreeView.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.TreeView.AllowDrop = true;
            this.TreeView.BackColor = System.Drawing.SystemColors.Window;
            this.TreeView.BackgroundStyle.Class = "TreeBorderKey";
            this.TreeView.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.TreeView.TALNENIX_ExpandOnClick = true;
            this.TreeView.TALNENIX_ShowCheckBox = true;
            this.TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TreeView.DragDropEnabled = false;
            this.TreeView.FullRowSelect = false;
            this.TreeView.LicenseKey = "<DOTNETBAR-LICENSE-KEY>";
            this.TreeView.Location = new System.Drawing.Point(0, 0);
            this.TreeView.Name = "TreeView";
            this.TreeView.PathSeparator = ";";
            this.TreeView.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
            this.TreeView.Size = new System.Drawing.Size(551, 516);
            this.TreeView.TabIndex = 1;
            this.TreeView.Text = "TreeView";
            // 
            // FamilyParameterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(793, 672);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 400);
            this.Name = "FamilyParameterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Parameter Manager";
            this.Text = "Parameter Manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FamilyParameterForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TreeView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
