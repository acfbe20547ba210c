using System;
using System.Windows.Forms;
using DevComponents.AdvTree;
using Altavan.RevitXT;

namespace Altavan.Library.Components
{
    /// <summary>
    /// An AdvTree under a tool strip with check, expand and filter tools.
    /// </summary>
    public class TreeViewToolbar : UserControl
    {
        bool _showCheckBox = true, _showCheckButtons = true, _showCheckSelected = true, _showExpandSelected = true, _showFilterButton = true, _showFilterText = true;

        public TreeViewToolbar()
        {
            TreeView = new ThreeStateTreeView { Dock = DockStyle.Fill };
            ButtonCheckAll = Button(ResourceMgr.CheckImage(), "Check all", (s, e) => SetChecked(TreeView.Nodes, true));
            ButtonCheckNone = Button(ResourceMgr.CheckNoneImage(), "Uncheck all", (s, e) => SetChecked(TreeView.Nodes, false));
            ButtonInvert = Button(ResourceMgr.RevertImage(), "Invert checks", (s, e) => Invert(TreeView.Nodes));
            ButtonCheckSelected = Button(ResourceMgr.CheckSelectedImage(), "Check selected", (s, e) => { foreach (var n in TreeView.SelectedNodes) SetChecked(n.Nodes, true); });
            ButtonUncheckSelected = Button(ResourceMgr.UncheckSelectedImage(), "Uncheck selected", (s, e) => { foreach (var n in TreeView.SelectedNodes) SetChecked(n.Nodes, false); });
            ButtonExpandAll = Button(ResourceMgr.ExpandAllImage(), "Expand all", (s, e) => TreeView.ExpandAll());
            ButtonCollapseAll = Button(ResourceMgr.CollapseImage(), "Collapse all", (s, e) => TreeView.CollapseAll());
            ButtonExpandFirst = Button(ResourceMgr.Expand1stImage(), "Expand first level", (s, e) => ExpandNodes());
            ButtonExpandSelected = Button(ResourceMgr.ExpandSelectedImage(), "Expand selected", (s, e) => { foreach (var n in TreeView.SelectedNodes) n.ExpandAll(); TreeView.EndUpdate(); });
            ButtonCollapseSelected = Button(ResourceMgr.CollapseSelectedImage(), "Collapse selected", (s, e) => { foreach (var n in TreeView.SelectedNodes) n.CollapseAll(); TreeView.EndUpdate(); });
            ButtonFilter = Button(ResourceMgr.FilterImage(), "Filter", (s, e) => TextBoxFilter.Visible = !TextBoxFilter.Visible);
            ToolStripSeparator2 = new ToolStripSeparator();
            ToolStripLabel = new ToolStripLabel();
            TextBoxFilter = new ToolStripTextBox();
            ToolStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            ToolStrip.Items.AddRange(new ToolStripItem[] { ButtonCheckAll, ButtonCheckNone, ButtonInvert, ButtonCheckSelected, ButtonUncheckSelected, new ToolStripSeparator(),
                ButtonExpandAll, ButtonCollapseAll, ButtonExpandFirst, ButtonExpandSelected, ButtonCollapseSelected, ToolStripSeparator2, ButtonFilter, TextBoxFilter, ToolStripLabel });
            TreeView.NodeMouseUp += (s, e) => { if (TALNENIX_ExpandOnClick && e.Node != null && e.Node.HasChildNodes) { if (e.Node.Expanded) e.Node.Collapse(); else e.Node.Expand(); } };
            Controls.Add(TreeView);
            Controls.Add(ToolStrip);
        }

        static ToolStripButton Button(System.Drawing.Image image, string tip, EventHandler click)
        {
            var b = new ToolStripButton { Image = image, DisplayStyle = ToolStripItemDisplayStyle.Image, ToolTipText = Locale._T(tip) };
            b.Click += click;
            return b;
        }

        public ThreeStateTreeView TreeView { get; }
        public ToolStrip ToolStrip { get; }
        public ToolStripTextBox TextBoxFilter { get; }
        public ToolStripLabel ToolStripLabel { get; }
        public ToolStripSeparator ToolStripSeparator2 { get; }
        public ToolStripButton ButtonCheckAll { get; }
        public ToolStripButton ButtonCheckNone { get; }
        public ToolStripButton ButtonInvert { get; }
        public ToolStripButton ButtonCheckSelected { get; }
        public ToolStripButton ButtonUncheckSelected { get; }
        public ToolStripButton ButtonExpandAll { get; }
        public ToolStripButton ButtonCollapseAll { get; }
        public ToolStripButton ButtonExpandFirst { get; }
        public ToolStripButton ButtonExpandSelected { get; }
        public ToolStripButton ButtonCollapseSelected { get; }
        public ToolStripButton ButtonFilter { get; }

        public bool TALNENIX_ExpandOnClick { get; set; }
        public bool TALNENIX_ShowCheckBox { get { return _showCheckBox; } set { _showCheckBox = value; } }
        public bool TALNENIX_ShowCheckButtons { get { return _showCheckButtons; } set { _showCheckButtons = ButtonCheckAll.Visible = ButtonCheckNone.Visible = ButtonInvert.Visible = value; } }
        public bool TALNENIX_ShowCheckSelectedButton { get { return _showCheckSelected; } set { _showCheckSelected = ButtonCheckSelected.Visible = ButtonUncheckSelected.Visible = value; } }
        public bool TALNENIX_ShowExpandSelected { get { return _showExpandSelected; } set { _showExpandSelected = ButtonExpandSelected.Visible = ButtonCollapseSelected.Visible = value; } }
        public bool TALNENIX_ShowFilterButton { get { return _showFilterButton; } set { _showFilterButton = ButtonFilter.Visible = value; } }
        public bool TALNENIX_ShowFilterTextBox { get { return _showFilterText; } set { _showFilterText = TextBoxFilter.Visible = value; } }

        /// <summary>
        /// Counts the bound (leaf) nodes below the collection and shows the number in the tool strip label.
        /// Nodes lose their check box when TALNENIX_ShowCheckBox is off.
        /// </summary>
        public void TALNENIX_NodeCounter(NodeCollection nodes, out int count)
        {
            count = Count(nodes);
            ToolStripLabel.Text = count.ToString();
        }

        int Count(NodeCollection nodes)
        {
            var n = 0;
            foreach (Node node in nodes)
            {
                node.CheckBoxVisible = _showCheckBox;
                n += (node.BindingIndex >= 0 ? 1 : 0) + Count(node.Nodes);
            }
            return n;
        }

        /// <summary>
        /// Expands the first level of the tree.
        /// </summary>
        public void ExpandNodes()
        {
            TreeView.BeginUpdate();
            foreach (Node node in TreeView.Nodes) node.Expand();
            TreeView.EndUpdate();
        }

        public void TALNENIX_CheckAllNodes() => SetChecked(TreeView.Nodes, true);

        /// <summary>
        /// Checks the unchecked leaves and unchecks the checked ones.
        /// </summary>
        static void Invert(NodeCollection nodes)
        {
            foreach (Node node in nodes)
            {
                if (!node.HasChildNodes) node.Checked = !node.Checked;
                else Invert(node.Nodes);
            }
        }

        static void SetChecked(NodeCollection nodes, bool value)
        {
            foreach (Node node in nodes)
            {
                node.Checked = value;
                SetChecked(node.Nodes, value);
            }
        }
    }

    public static class AdvTreeExtensions
    {
        /// <summary>
        /// Several nodes may be selected, all under one parent.
        /// </summary>
        public static void TALNENIX_MultiSelectSameParent(this AdvTree tree)
        {
            tree.MultiSelect = true;
            tree.MultiSelectRule = eMultiSelectRule.SameParent;
        }
    }
}
