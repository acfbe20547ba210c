using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;

namespace Altavan.Library.Components
{
    /// <summary>
    /// A tree whose check marks have three states: checking or unchecking a node does the same to
    /// all nodes below it, and a node above is checked when all its nodes are, indeterminate when
    /// some below it are. It is the tree of a TreeViewToolbar; its nodes show no check boxes while
    /// TALNENIX_ShowCheckBox is off.
    /// </summary>
    public class ThreeStateTreeView : AdvTree
    {
        bool _cascading;

        public bool TALNENIX_ShowCheckBox { get; set; } = true;

        /// <summary>A click on a node with nodes below it expands or collapses it.</summary>
        public bool TALNENIX_ExpandOnClick { get; set; }

        public ThreeStateTreeView()
        {
            AfterCheck += Cascade;
            NodeMouseUp += (s, e) => { if (TALNENIX_ExpandOnClick && e.Node != null && e.Node.HasChildNodes) { if (e.Node.Expanded) e.Node.Collapse(); else e.Node.Expand(); } };
        }

        public ThreeStateTreeView(IContainer container) : this()
        {
            container?.Add(this);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            SetCheckBoxes(Nodes);
            base.OnHandleCreated(e);
        }

        void SetCheckBoxes(NodeCollection nodes)
        {
            foreach (Node node in nodes)
            {
                node.CheckBoxVisible = TALNENIX_ShowCheckBox;
                SetCheckBoxes(node.Nodes);
            }
        }

        void Cascade(object sender, AdvTreeCellEventArgs e)
        {
            if (_cascading) return;
            _cascading = true;
            BeginUpdate();
            try
            {
                var node = e.Cell.Parent;
                SetAll(node.Nodes, node.Checked);
                for (var parent = node.Parent; parent != null; parent = parent.Parent)
                {
                    parent.Checked = parent.Nodes.All(n => n.CheckState == CheckState.Checked);
                }
            }
            finally
            {
                _cascading = false;
                EndUpdate();
            }
        }

        static void SetAll(NodeCollection nodes, bool value)
        {
            foreach (Node node in nodes)
            {
                node.Checked = value;
                SetAll(node.Nodes, value);
            }
        }
    }
}
