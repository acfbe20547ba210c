/*
 * Shows room records in an editable tree grouped by level and writes the edits back to the
 * records. The tree displays three columns: name, number and heating category. Before a cell is
 * edited, its column position picks the editor type. For the category column, that type makes the
 * editor handler supply the shared combo box, which lists the category keys. When editing ends,
 * the new text is copied into the matching property of the selected record, and each record is
 * saved on OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Altavan.RevitXT.Analysis
{
    internal partial class RoomsDataForm : Form
    {
        public RoomsDataForm(List<RoomData> data, Dictionary<string, CategoryCoefficient> categoryCoeff)
        {
            InitializeComponent();

            Altavan.Library.ControlLocalizator.Localize(this);

            //категории помещений
            _combo.DataSource = categoryCoeff.Keys.ToList();
            _combo.DisplayMember = "Name";

            _data = data;
            // Check boxes, toolbar buttons and the filter box are hidden, so the control works as
            // a plain editable grid.
            treeViewCtrl.TreeView.TALNENIX_ShowCheckBox = false;
            treeViewCtrl.ButtonCheckAll.Visible = false;
            treeViewCtrl.ButtonCheckNone.Visible = false;
            treeViewCtrl.ButtonInvert.Visible = false;
            treeViewCtrl.TextBoxFilter.Visible = false;
            treeViewCtrl.ToolStripLabel.Visible = false;
            treeViewCtrl.TreeView.DataSource = data;
            // The column order here sets the cell indexes 0, 1 and 2 that both edit handlers rely
            // on.
            treeViewCtrl.TreeView.DisplayMembers = string.Format("{0},{1},{2}", "Name", "Number", "HeatingCategory");
            treeViewCtrl.TreeView.GroupingMembers = "Level";
            treeViewCtrl.TreeView.CellEdit = true;            
            treeViewCtrl.TreeView.Columns[0].Editable = true;
            treeViewCtrl.TreeView.Columns[1].Editable = true;
            treeViewCtrl.TreeView.Columns[2].Editable = true;

            treeViewCtrl.TreeView.BeforeCellEdit += TreeView_BeforeCellEdit;
            treeViewCtrl.TreeView.ProvideCustomCellEditor += TreeView_ProvideCustomCellEditor;
            treeViewCtrl.TreeView.CellEditEnding += TreeView_CellEditEnding;
        }

        /// <summary>
        /// Finds the column by the edited cell's position in the selected node, so editing the
        /// Number cell gives index 1 and sets row.Number. With no selected node or value, nothing
        /// is written.
        /// </summary>
        private void TreeView_CellEditEnding(object sender, DevComponents.AdvTree.CellEditEventArgs e)
        {
            var index = 0;

            if (e.Cell.TreeControl.SelectedNode != null && e.Cell.TreeControl.SelectedValue != null)
            {
                index = e.Cell.TreeControl.SelectedNode.Cells.IndexOf(e.Cell);

                var row = (RoomData)e.Cell.TreeControl.SelectedValue;

                if (index == 0)
                {
                    row.Name = e.NewText;
                }
                else if (index == 1)
                {
                    row.Number = e.NewText;
                }
                else if (index == 2)
                {
                    row.HeatingCategory = e.NewText;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            foreach (var item in _data)
            {
                item.Save();
            }
        }

        /// <summary>
        /// With DialogResult OK, which the OK button sets, every record in _data is saved once more
        /// after the form closes.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                foreach (var item in _data)
                {
                    item.Save();
                }
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// Only cells set to the drop-down type get _combo; every other cell keeps the tree's
        /// default editor.
        /// </summary>
        void TreeView_ProvideCustomCellEditor(object sender, DevComponents.AdvTree.CustomCellEditorEventArgs e)
        {
            if (e.Cell.EditorType == DevComponents.AdvTree.eCellEditorType.ComboBoxDropDownList)
            {
                e.EditControl = _combo;
            }
        }

        /// <summary>
        /// With no selected node, index stays 0 and the cell gets a text box. Indexes above 2 leave
        /// the editor type as it was.
        /// </summary>
        void TreeView_BeforeCellEdit(object sender, DevComponents.AdvTree.CellEditEventArgs e)
        {
            var index = 0;

            if (e.Cell.TreeControl.SelectedNode != null)
            {
                index = e.Cell.TreeControl.SelectedNode.Cells.IndexOf(e.Cell);
            }

            if (index == 0)
            {
                e.Cell.EditorType = DevComponents.AdvTree.eCellEditorType.TextBox;
            }
            else if (index == 1)
            {
                e.Cell.EditorType = DevComponents.AdvTree.eCellEditorType.MaskedTextBox;
            }
            else if (index == 2)
            {
                e.Cell.EditorType = DevComponents.AdvTree.eCellEditorType.ComboBoxDropDownList;
            }

        }
    }
}
