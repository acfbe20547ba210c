// Stand-in for DevComponents AdvTree: a tree of nodes with check boxes and cells, bound to a list through
// DataSource: GroupingMembers (comma-separated property names) make nested group nodes, DisplayMembers the
// leaf cells, and each leaf keeps the index of its item in BindingIndex. A Windows Forms TreeView shows it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.AdvTree
{
    public enum eMultiSelectRule { SameParent }
    public enum eTreeAction { Code }

    public class Cell
    {
        internal Cell(Node parent, string text) { Parent = parent; Text = text; }
        internal readonly string Text;
        public Node Parent { get; }
    }

    /// <summary>A node; it belongs to a tree once it is added to the tree's nodes or to a node of it.</summary>
    public class Node
    {
        CheckState _state;
        internal AdvTree RootOf;
        internal readonly List<Cell> Cells = new List<Cell>();
        public Node(string text) { Nodes = new NodeCollection(this); Cells.Add(new Cell(this, text)); }
        internal AdvTree Tree => Parent != null ? Parent.Tree : RootOf;
        public string Text => Cells[0].Text;
        public Node Parent { get; internal set; }
        public object Tag { get; set; }
        public NodeCollection Nodes { get; }
        public int BindingIndex { get; internal set; } = -1;
        public bool CheckBoxVisible { get; set; } = true;
        public bool Expanded { get; private set; }
        public bool HasChildNodes => Nodes.Count > 0;
        /// <summary>Checked or indeterminate.</summary>
        public bool Checked
        {
            get { return _state != CheckState.Unchecked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }
        public CheckState CheckState
        {
            get { return _state; }
            set
            {
                if (_state == value) return;
                Tree?.OnBeforeCheck(this);
                _state = value;
                Tree?.OnAfterCheck(this);
            }
        }
        public void Expand() { Expanded = true; }
        public void Collapse() { Expanded = false; }
        public void ExpandAll() { Expanded = true; foreach (Node n in Nodes) n.ExpandAll(); }
        public void CollapseAll() { Expanded = false; foreach (Node n in Nodes) n.CollapseAll(); }
    }

    public class NodeCollection : IEnumerable<Node>
    {
        readonly List<Node> _nodes = new List<Node>();
        readonly AdvTree _tree;
        readonly Node _owner;
        internal NodeCollection(AdvTree tree) { _tree = tree; }
        internal NodeCollection(Node owner) { _owner = owner; }
        public int Count => _nodes.Count;
        public Node this[int i] => _nodes[i];
        internal Node Add(string text) { var n = new Node(text); Add(n); return n; }
        public int Add(Node node) { node.Parent = _owner; node.RootOf = _tree; _nodes.Add(node); return _nodes.Count - 1; }
        public void Clear() { _nodes.Clear(); }
        public void Sort(IComparer comparer) { _nodes.Sort(comparer.Compare); }
        public IEnumerator<Node> GetEnumerator() => _nodes.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AdvTreeCellEventArgs : EventArgs
    {
        internal AdvTreeCellEventArgs(Cell cell) { Cell = cell; }
        public Cell Cell { get; }
    }
    public class AdvTreeCellBeforeCheckEventArgs : AdvTreeCellEventArgs { internal AdvTreeCellBeforeCheckEventArgs(Cell cell) : base(cell) { } }
    public class TreeNodeMouseEventArgs : MouseEventArgs
    {
        internal TreeNodeMouseEventArgs(Node node, MouseButtons b, int clicks, int x, int y) : base(b, clicks, x, y, 0) { Node = node; }
        public Node Node { get; }
    }
    public delegate void AdvTreeCellEventHandler(object sender, AdvTreeCellEventArgs e);
    public delegate void AdvTreeCellCancelEventHandler(object sender, AdvTreeCellBeforeCheckEventArgs e);
    public delegate void TreeNodeMouseEventHandler(object sender, TreeNodeMouseEventArgs e);
    public class DataNodeEventArgs : EventArgs
    {
        internal DataNodeEventArgs(Node node, object dataItem) { Node = node; DataItem = dataItem; }
        public Node Node { get; }
        public object DataItem { get; }
    }
    public delegate void DataNodeEventHandler(object sender, DataNodeEventArgs e);

    public class AdvTree : UserControl
    {
        readonly TreeView _view = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true, HideSelection = false };
        IList _items;
        string[] _display = new string[0], _grouping = new string[0];
        int _updating;
        bool _syncing;

        public AdvTree()
        {
            Nodes = new NodeCollection(this);
            Controls.Add(_view);
            _view.AfterCheck += (s, e) => { if (!_syncing && e.Node.Tag is Node n) n.Checked = e.Node.Checked; };
            _view.AfterSelect += (s, e) => { SelectedNodes.Clear(); if (e.Node.Tag is Node n) SelectedNodes.Add(n); };
            _view.NodeMouseClick += (s, e) => NodeMouseUp?.Invoke(this, new TreeNodeMouseEventArgs(e.Node.Tag as Node, e.Button, e.Clicks, e.X, e.Y));
        }

        public NodeCollection Nodes { get; }
        public bool MultiSelect { get; set; }
        public eMultiSelectRule MultiSelectRule { get; set; }
        public List<Node> SelectedNodes { get; } = new List<Node>();
        public event AdvTreeCellEventHandler AfterCheck;
        public event AdvTreeCellCancelEventHandler BeforeCheck;
        public event TreeNodeMouseEventHandler NodeMouseUp;
        /// <summary>Raised for each node made for an item of DataSource.</summary>
        public event DataNodeEventHandler DataNodeCreated;

        public void SelectNode(Node node, eTreeAction action)
        {
            SelectedNodes.Clear();
            SelectedNodes.Add(node);
            if (_updating == 0) Show();
        }

        /// <summary>Every checked node, in tree order.</summary>
        public List<Node> CheckedNodes { get { var l = new List<Node>(); Collect(Nodes, l); return l; } }
        static void Collect(NodeCollection nc, List<Node> l) { foreach (Node n in nc) { if (n.Checked) l.Add(n); Collect(n.Nodes, l); } }

        public object DataSource { set { _items = value as IList; Bind(); } }
        public string DisplayMembers { set { _display = Members(value); Bind(); } }
        public string GroupingMembers { set { _grouping = Members(value); Bind(); } }

        internal void OnBeforeCheck(Node n) => BeforeCheck?.Invoke(this, new AdvTreeCellBeforeCheckEventArgs(n.Cells[0]));
        internal void OnAfterCheck(Node n)
        {
            AfterCheck?.Invoke(this, new AdvTreeCellEventArgs(n.Cells[0]));
            if (_updating == 0) Show();
        }

        public void BeginUpdate() { _updating++; }
        public void EndUpdate() { if (_updating > 0) _updating--; if (_updating == 0) Show(); }
        public void ExpandAll() { foreach (Node n in Nodes) n.ExpandAll(); if (_updating == 0) Show(); }
        public void CollapseAll() { foreach (Node n in Nodes) n.CollapseAll(); if (_updating == 0) Show(); }

        /// <summary>Rebuilds the nodes from DataSource, grouped by GroupingMembers, leaves showing DisplayMembers.</summary>
        void Bind()
        {
            if (_items == null) return;
            Nodes.Clear();
            for (int i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                var level = Nodes;
                foreach (var g in _grouping)
                {
                    var text = Value(item, g);
                    level = (level.FirstOrDefault(n => n.BindingIndex < 0 && n.Text == text) ?? level.Add(text)).Nodes;
                }
                var leaf = level.Add(_display.Length > 0 ? Value(item, _display[0]) : item?.ToString());
                leaf.BindingIndex = i;
                foreach (var d in _display.Skip(1)) leaf.Cells.Add(new Cell(leaf, Value(item, d)));
                DataNodeCreated?.Invoke(this, new DataNodeEventArgs(leaf, item));
            }
            if (_updating == 0) Show();
        }
        static string[] Members(string s) => (s ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        static string Value(object item, string member) => item?.GetType().GetProperty(member)?.GetValue(item, null)?.ToString() ?? "";

        /// <summary>Puts the nodes into the Windows Forms tree that shows them.</summary>
        void Show()
        {
            if (!IsHandleCreated && !Visible) return;
            _syncing = true;
            try
            {
                _view.BeginUpdate();
                _view.Nodes.Clear();
                Fill(_view.Nodes, Nodes);
                _view.EndUpdate();
            }
            finally { _syncing = false; }
        }
        static void Fill(TreeNodeCollection target, NodeCollection nodes)
        {
            foreach (Node n in nodes)
            {
                var t = new TreeNode(string.Join("  ", n.Cells.Select(c => c.Text))) { Tag = n, Checked = n.Checked };
                target.Add(t);
                Fill(t.Nodes, n.Nodes);
                if (n.Expanded) t.Expand();
                if (n.Tree.SelectedNodes.Contains(n)) n.Tree._view.SelectedNode = t;
            }
        }
    }
}
