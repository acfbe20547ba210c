/*
 * Shows model elements in a checkable tree, grouped by the choice in the grouping combo, and turns
 * button clicks and check changes into requests passed to Request.Make. While a request is pending
 * the form disables its controls until WakeUp runs. Controller.GetData supplies the tree's data,
 * each bound node's BindingIndex indexes Controller.FilteredElements, and checking a node adds or
 * removes its elements in Controller.SelectedElements, which MakeRequest copies into the request.
 * Four flags link BeforeCheck, AfterCheck and CheckSelected, so check states set from the
 * controller's selection never come back as new selection requests.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Components;
using Altavan.Library.Data;
using Altavan.RevitXT.Family;
using Altavan.RevitXT.Geometry;
using Altavan.RevitXT.Library.Data;
using DevComponents.AdvTree;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Color = Autodesk.Revit.DB.Color;
using UI = Autodesk.Revit.UI;

namespace Altavan.RevitXT.WPF.ModelessFilter {
    public partial class ModelessForm : System.Windows.Forms.Form {
        /// <summary>
        /// Backing field for Request; MakeRequest writes the current selection and paint colour
        /// into it before each Make call.
        /// </summary>
        private Request m_request;
        /// <summary>
        /// True while AfterCheck is handling a user check. CheckSelected does nothing during that
        /// time, so it cannot overwrite node states in the middle of a change.
        /// </summary>
        private bool _check = false;
        /// <summary>
        /// True while CheckSelected is setting node states. BeforeCheck and AfterCheck ignore check
        /// events raised while it is set.
        /// </summary>
        private bool _select = false;
        /// <summary>
        /// Set by the first BeforeCheck of a change so that later BeforeCheck events in the same
        /// change keep the recorded state; AfterCheck clears it.
        /// </summary>
        private bool _beforeCheck = false;
        /// <summary>
        /// The node's Checked value before the change. True means the user is unchecking, so
        /// AfterCheck removes elements; false means it adds them.
        /// </summary>
        private bool _wasChecked = false;

        public Request Request {
            get { return m_request; }
            private set { this.m_request = value; }
        }

        internal ModelessFilterController Controller { get; set; }

        private ToolTip _tt = new ToolTip();

        /// <summary>
        /// InitializeComponent must run before any control is touched, and Controller must exist
        /// before the colour box and the grouping combo read from it. The tree handlers are
        /// attached last and detached again in FormClosing.
        /// </summary>
        public ModelessForm(UI.UIApplication uiapp) {
            InitializeComponent();
            Controller = new ModelessFilterController(uiapp);
            this.Request = new Request();

            ControlLocalizator.Localize(this);
            this.Text = Locale._T(this.Tag.ToString());
            WindowHandle.FixDisplayScaling(this);

            this.LocalizeTree(this.tree);

            TelerikUtilities.SetTheme(this.clrBox);

            SizableForm.Instance.PlaceForm(this);

            // Bind color to color box
            this.clrBox.Value = Controller.UiModel.PaintColor;

            // Bind grouping combo
            this.cmbGrouping.BeginUpdate();
            this.cmbGrouping.DataSource = this.Controller.GroupingElements;
            this.cmbGrouping.DisplayMember = "DisplayName";
            this.cmbGrouping.EndUpdate();

            tree.TextBoxFilter.TextChanged += TextBoxFilter_TextChanged;
            tree.TreeView.AfterCheck += TreeView_AfterCheck;
            tree.TreeView.BeforeCheck += TreeView_BeforeCheck;
        }

        private void LocalizeTree(TreeViewToolbar tree) {
            tree.ButtonExpandSelected.Visible = false;
            tree.ButtonCollapseSelected.Visible = false;
            tree.ButtonExpandFirst.Visible = true;

            tree.TreeView.TALNENIX_MultiSelectSameParent();

            tree.ToolStripSeparator2.Visible = false;
            tree.ToolStripLabel.Visible = false;
            tree.TALNENIX_ShowFilterButton = false;

            _tt.SetToolTip(this.btnRefresh, Locale._T("Refresh treeview."));
            _tt.SetToolTip(this.btnZoomTo, Locale._T("Zoom to checked instances."));
            _tt.SetToolTip(this.btnIsolate, Locale._T("Isolate checked instances."));
            _tt.SetToolTip(this.btnPaint, Locale._T("Paint checked instances."));
            _tt.SetToolTip(this.btnResetPaint, Locale._T("Revert graphics overrides."));
        }

        private void _selWatcher_SelectionChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// Only top-level controls are switched; the combo and tree follow groupBox1, because a
        /// disabled container disables its children in WinForms.
        /// </summary>
        private void EnableCommands(bool status) {
            // Enable a modeless dialog to respond to outside stimulus like a window activate before an external command has exited.
            foreach (var c in this.Controls) {
                (c as Control).Enabled = status;
            }

            if (!status) {
                // Keep the Exit button available while a modeless request is running.
                btnExit.Enabled = true;
            }
        }

        /// <summary>
        /// Copies the controller's selection and colour into the request, calls Make, and then
        /// disables the form until WakeUp.
        /// </summary>
        private void MakeRequest(RequestId request) {
            m_request.SelectedElements = Controller.SelectedElements;
            m_request.PaintColor = Controller.PaintColor;
            this.Request.Make(request);
            DozeOff();
        }

        private void DozeOff() {
            EnableCommands(false);
        }

        /// <summary>
        /// This method re-enables the dialog box GUI to respond to user interaction after an external event request (the valid requests for this dialog are in the Request class) to Revit is completed.
        /// </summary>
        public void WakeUp() {
            // Resets the pending request to None. That call also disables the controls, so
            // EnableCommands(true) has to come after it.
            this.MakeRequest(RequestId.None);
            EnableCommands(true);
        }

        private void btnExit_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// AnalyzeSelection first merges the checked nodes into the selection. The colour box's
        /// System.Drawing colour is then converted to a Revit Color from its R, G and B bytes.
        /// </summary>
        private void btnPaint_Click(object sender, EventArgs e) {
            this.AnalyzeSelection();
            Controller.PaintColor = new Color(this.clrBox.Value.R, this.clrBox.Value.G, this.clrBox.Value.B);
            MakeRequest(RequestId.PaintElements);
        }

        private void btnResetPaint_Click(object sender, EventArgs e) {
            this.AnalyzeSelection();
            // InvalidColorValue is sent as the colour for a ResetPaint request.
            Controller.PaintColor = Color.InvalidColorValue;
            MakeRequest(RequestId.ResetPaint);
        }

        private void btnIsolate_Click(object sender, EventArgs e) {
            this.AnalyzeSelection();
            MakeRequest(RequestId.IsolateElements);
        }

        /// <summary>
        /// Unlike the other action buttons, this sends the selection as it stands, without merging
        /// the checked nodes first.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e) {
            MakeRequest(RequestId.ResetIsolate);
        }

        private void btnZoomTo_Click(object sender, EventArgs e) {
            this.AnalyzeSelection();
            MakeRequest(RequestId.ZoomToElements);
        }

        /// <summary>
        /// Sets the flag that FilterModelElements passes to HasViewChanged, then runs the filter.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e) {
            Controller.ModelHasChanged = true;
            FilterModelElements();
        }

        /// <summary>
        /// Only adds to the selection and never removes from it. For each checked bound node, it
        /// appends those of the node's elements whose Id is not yet selected; for example,
        /// selection {A} and a checked node holding {A, B} give {A, B}.
        /// </summary>
        private void AnalyzeSelection() {
            foreach (Node node in this.tree.TreeView.CheckedNodes) {
                if (node.BindingIndex >= 0) {
                    SelectionFilterData data = Controller.FilteredElements[node.BindingIndex];
                    Controller.SelectedElements.AddRange(data.Elements.Where(el => !Controller.SelectedElements.Any(s => s.Id == el.Id)).ToList());
                }
            }
        }

        private void ModelessForm_Load(object sender, EventArgs e) {
        }

        /// <summary>
        /// Detaches the tree handlers before saving settings, so that no check or filter event
        /// reaches the controller while it is cleaned up.
        /// </summary>
        private void ModelessForm_FormClosing(object sender, FormClosingEventArgs e) {
            tree.TextBoxFilter.TextChanged -= TextBoxFilter_TextChanged;
            tree.TreeView.AfterCheck -= TreeView_AfterCheck;
            tree.TreeView.BeforeCheck -= TreeView_BeforeCheck;

            this.Controller.SaveSettings();
            SizableForm.Instance.AddForm(this);
            SizableForm.Instance.SaveSettings();
            this.Controller.Cleanup();
        }

        private void clrBox_ValueChanged(object sender, EventArgs e) {
            // Stored for the settings only; btnPaint_Click reads the colour box again when it
            // builds the paint colour.
            Controller.UiModel.PaintColor = this.clrBox.Value;
        }

        /// <summary>
        /// Keeps the current data and only changes how it is grouped and displayed. It then syncs
        /// the check states with the selection again and collapses the tree.
        /// </summary>
        private void cmbGrouping_SelectedIndexChanged(object sender, EventArgs e) {
            tree.TreeView.BeginUpdate();

            var item = this.cmbGrouping.SelectedItem as SelectionFilterComboData;
            tree.TreeView.DisplayMembers = item.DisplayMembers;
            tree.TreeView.GroupingMembers = item.GroupingMembers;

            this.CheckSelected(tree.TreeView.Nodes);

            tree.TreeView.CollapseAll();
            tree.TreeView.EndUpdate();
        }

        private void TextBoxFilter_TextChanged(object sender, EventArgs e) {
            var data = cmbGrouping.SelectedItem as SelectionFilterComboData;
            // Rebuilds the tree from GetData using the current grouping and filter text. The check
            // states are then applied again so the new nodes show the controller's selection.
            tree.TreeView.DataSource = Controller.GetData(data, tree.TextBoxFilter.Text);

            Int32 numItems = 0;
            tree.TALNENIX_NodeCounter(tree.TreeView.Nodes, out numItems);
            this.CheckSelected(tree.TreeView.Nodes);
        }

        /// <summary>
        /// Rebuilds the tree only when the controller reports a changed view. Otherwise it just
        /// syncs the check states, and only if the selection has changed.
        /// </summary>
        internal void FilterModelElements() {
            if (Controller.HasViewChanged(Controller.ModelHasChanged)) {
                tree.TreeView.BeginUpdate();

                var data = cmbGrouping.SelectedItem as SelectionFilterComboData;
                tree.TreeView.DataSource = Controller.GetData(data, tree.TextBoxFilter.Text);
                tree.TreeView.DisplayMembers = data.DisplayMembers;
                tree.TreeView.GroupingMembers = data.GroupingMembers;

                Int32 numItems = 0;
                tree.TALNENIX_NodeCounter(tree.TreeView.Nodes, out numItems);

                tree.ExpandNodes();

                CheckSelected(tree.TreeView.Nodes);

                tree.TreeView.EndUpdate();

                // Cleared after a rebuild, so later calls pass false until Refresh sets the flag
                // again.
                Controller.ModelHasChanged = false;
            }

            if (Controller.HasSelectionChanged()) {
                CheckSelected(tree.TreeView.Nodes);
            }
        }

        private void TreeView_AfterCheck(object sender, AdvTreeCellEventArgs e) {
            // Check changes made by CheckSelected set _select and are ignored here, so syncing
            // from the model never sends a new selection request. Group nodes, checked along with
            // a bound node, leave the state BeforeCheck recorded for it.
            if (!_select && e.Cell.Parent.BindingIndex >= 0) {
                _check = true;
                try {
                    // For each of the node's elements: when checking, an element not yet selected
                    // is added; when unchecking, a selected element is removed. For example, with
                    // node {A, B} and selection {A}, checking adds B and unchecking removes A. A
                    // request is sent only when the selection actually changed.
                    Boolean hasBeenUpdated = false;
                    Node node = e.Cell.Parent;
                    if (node.BindingIndex >= 0) {
                        SelectionFilterData data = Controller.FilteredElements[node.BindingIndex];
                        foreach (Element element in data.Elements) {
                            Element t = Controller.SelectedElements.Where(s => s.Id == element.Id).FirstOrDefault();
                            if (t == null) {
                                if (!_wasChecked) {
                                    Controller.SelectedElements.Add(element);
                                    hasBeenUpdated = true;
                                }
                            } else {
                                if (_wasChecked) {
                                    Controller.SelectedElements.Remove(t);
                                    hasBeenUpdated = true;
                                }
                            }
                        }
                    }

                    if (hasBeenUpdated) {
                        MakeRequest(RequestId.SelectElements);
                    }
                }
                finally {
                    // Runs even if the handler throws, so the flags are cleared and the next check
                    // starts clean.
                    _check = false;
                    _wasChecked = false;
                    _beforeCheck = false;
                }
            }
        }

        private void TreeView_BeforeCheck(object sender, AdvTreeCellBeforeCheckEventArgs e) {
            // Records the pre-change state once per change and skips the changes made by
            // CheckSelected.
            if (!_select && !_beforeCheck) {
                _beforeCheck = true;
                Node node = e.Cell.Parent;
                _wasChecked = node.Checked;
            }
        }

        /// <summary>
        /// Walks the tree recursively. A bound leaf is checked only if at least one of its elements
        /// has an Id in the selection; an empty selection unchecks every bound leaf without looking
        /// anything up.
        /// </summary>
        private void CheckSelected(NodeCollection nodeCollection) {
            if (!_check) {
                // The previous value is restored rather than set to false, so a nested recursive
                // call cannot clear _select while its caller is still setting nodes.
                bool wasSelecting = _select;
                _select = true;
                try {
                    foreach (Node node in nodeCollection) {
                        if (node.HasChildNodes) {
                            this.CheckSelected(node.Nodes);
                        } else if (node.BindingIndex >= 0) {
                            if (Controller.SelectedElements.Count == 0) {
                                node.Checked = false;
                            } else {
                                SelectionFilterData data = Controller.FilteredElements[node.BindingIndex];
                                bool anySelected = false;
                                foreach (Element element in data.Elements) {
                                    Element t = Controller.SelectedElements.Where(s => s.Id == element.Id).FirstOrDefault();
                                    if (t != null) {
                                        anySelected = true;
                                    }
                                }
                                node.Checked = anySelected;
                            }
                        }
                    }
                }
                finally {
                    _select = wasSelecting;
                }
            }
        }
    }
}
