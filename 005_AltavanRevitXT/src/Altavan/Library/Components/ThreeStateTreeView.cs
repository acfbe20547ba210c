using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.AdvTree;

namespace Altavan.Library.Components
{
    /// <summary>
    /// A tree whose check marks have three states: checking or unchecking a node does the same to
    /// all nodes below it, and a node above shows checked, unchecked or indeterminate as its nodes are.
    /// </summary>
    public class ThreeStateTreeView : AdvTree
    {
        bool _cascading;

        public ThreeStateTreeView()
        {
            AfterCheck += Cascade;
        }

        public ThreeStateTreeView(IContainer container) : this()
        {
            container?.Add(this);
        }

        void Cascade(object sender, AdvTreeCellEventArgs e)
        {
            if (_cascading) return;
            _cascading = true;
            BeginUpdate();
            try
            {
                var node = e.Cell.Parent;
                if (node.CheckState != CheckState.Indeterminate) SetAll(node.Nodes, node.CheckState);
                for (var parent = node.Parent; parent != null; parent = parent.Parent) parent.CheckState = StateOf(parent.Nodes);
            }
            finally
            {
                _cascading = false;
                EndUpdate();
            }
        }

        static void SetAll(NodeCollection nodes, CheckState state)
        {
            foreach (Node node in nodes)
            {
                node.CheckState = state;
                SetAll(node.Nodes, state);
            }
        }

        static CheckState StateOf(NodeCollection nodes)
        {
            int checkedCount = 0, uncheckedCount = 0;
            foreach (Node node in nodes)
            {
                if (node.CheckState == CheckState.Checked) checkedCount++;
                else if (node.CheckState == CheckState.Unchecked) uncheckedCount++;
            }
            return uncheckedCount == nodes.Count ? CheckState.Unchecked : checkedCount == nodes.Count ? CheckState.Checked : CheckState.Indeterminate;
        }
    }
}
