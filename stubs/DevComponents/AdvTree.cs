// Stand-in for DevComponents AdvTree: a tree of nodes with check boxes and cells, bound to a list through
// DataSource: GroupingMembers (comma-separated property names) make nested group nodes, DisplayMembers the
// leaf cells, and each leaf keeps the index of its item in BindingIndex. A Windows Forms TreeView shows it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.AdvTree
{
    public enum eMultiSelectRule { SameParent, AnyNode }

    public class Cell
    {
        public Cell() { }
        public Cell(string text) { Text = text; }
        public string Text { get; set; }
        public Node Parent { get; internal set; }
    }

    public class CellCollection : IEnumerable<Cell>
    {
        readonly Node _owner;
        readonly List<Cell> _cells = new List<Cell>();
        internal CellCollection(Node owner) { _owner = owner; Add(new Cell()); }
        public int Count => _cells.Count;
        public Cell this[int i] => _cells[i];
        public void Add(Cell c) { c.Parent = _owner; _cells.Add(c); }
        public IEnumerator<Cell> GetEnumerator() => _cells.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Node
    {
        bool _checked;
        public Node() { Nodes = new NodeCollection(this); Cells = new CellCollection(this); }
        public Node(string text) : this() { Text = text; }
        public string Text { get { return Cells[0].Text; } set { Cells[0].Text = value; } }
        public CellCollection Cells { get; }
        public NodeCollection Nodes { get; }
        public Node Parent { get; internal set; }
        public object Tag { get; set; }
        public int BindingIndex { get; set; } = -1;
        public bool CheckBoxVisible { get; set; } = true;
        public bool Expanded { get; set; }
        public bool Selected { get; set; }
        public bool HasChildNodes => Nodes.Count > 0;
        public int Level => Parent == null ? 0 : Parent.Level + 1;
        internal AdvTree Owner;
        public AdvTree TreeControl => Owner ?? Parent?.TreeControl;
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                var tree = TreeControl;
                if (tree != null && !tree.OnBeforeCheck(this)) return;
                _checked = value;
                tree?.OnAfterCheck(this);
            }
        }
        public void Expand() { Expanded = true; }
        public void Collapse() { Expanded = false; }
        public void ExpandAll() { Expanded = true; foreach (Node n in Nodes) n.ExpandAll(); }
        public void CollapseAll() { Expanded = false; foreach (Node n in Nodes) n.CollapseAll(); }
        public void Remove() { (Parent?.Nodes ?? Owner?.Nodes)?.Remove(this); }
    }

    public class NodeCollection : IEnumerable<Node>
    {
        readonly List<Node> _nodes = new List<Node>();
        readonly Node _parent;
        internal AdvTree Tree;
        public NodeCollection() { }
        internal NodeCollection(Node parent) { _parent = parent; }
        public int Count => _nodes.Count;
        public Node this[int i] => _nodes[i];
        public int Add(Node n) { n.Parent = _parent; if (_parent == null) n.Owner = Tree; _nodes.Add(n); return _nodes.Count - 1; }
        public void AddRange(Node[] nodes) { foreach (var n in nodes) Add(n); }
        public void Remove(Node n) { _nodes.Remove(n); }
        public void Clear() { _nodes.Clear(); }
        public bool Contains(Node n) => _nodes.Contains(n);
        public int IndexOf(Node n) => _nodes.IndexOf(n);
        public IEnumerator<Node> GetEnumerator() => _nodes.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AdvTreeCellEventArgs : EventArgs
    {
        public AdvTreeCellEventArgs(eTreeAction action, Cell cell) { Action = action; Cell = cell; }
        public eTreeAction Action { get; }
        public Cell Cell { get; }
    }
    public class AdvTreeCellBeforeCheckEventArgs : CancelEventArgs
    {
        public AdvTreeCellBeforeCheckEventArgs(eTreeAction action, Cell cell, CheckState newState) { Action = action; Cell = cell; NewCheckState = newState; }
        public eTreeAction Action { get; }
        public Cell Cell { get; }
        public CheckState NewCheckState { get; }
    }
    public class TreeNodeMouseEventArgs : MouseEventArgs
    {
        public TreeNodeMouseEventArgs(Node node, MouseButtons b, int clicks, int delta, int x, int y) : base(b, clicks, x, y, delta) { Node = node; }
        public Node Node { get; }
    }
    public enum eTreeAction { Code, Mouse, Keyboard, Expand, Collapse }
    public delegate void AdvTreeCellEventHandler(object sender, AdvTreeCellEventArgs e);
    public delegate void AdvTreeCellCancelEventHandler(object sender, AdvTreeCellBeforeCheckEventArgs e);
    public delegate void TreeNodeMouseEventHandler(object sender, TreeNodeMouseEventArgs e);

    public class AdvTree : UserControl
    {
        readonly TreeView _view = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true, HideSelection = false };
        object _dataSource;
        string _display = "", _grouping = "";
        int _updating;
        bool _syncing;

        public AdvTree()
        {
            Nodes = new NodeCollection { Tree = this };
            Controls.Add(_view);
            _view.AfterCheck += (s, e) => { if (!_syncing && e.Node.Tag is Node n) n.Checked = e.Node.Checked; };
            _view.AfterSelect += (s, e) => { SelectedNode = e.Node.Tag as Node; SelectionChanged?.Invoke(this, EventArgs.Empty); };
            _view.NodeMouseClick += (s, e) => NodeMouseUp?.Invoke(this, new TreeNodeMouseEventArgs(e.Node.Tag as Node, e.Button, e.Clicks, 0, e.X, e.Y));
        }

        public NodeCollection Nodes { get; }
        public bool MultiSelect { get; set; }
        public eMultiSelectRule MultiSelectRule { get; set; } = eMultiSelectRule.AnyNode;
        public Node SelectedNode { get; set; }
        public List<Node> SelectedNodes { get; } = new List<Node>();
        public int SelectedIndex { get; set; } = -1;
        public event AdvTreeCellEventHandler AfterCheck;
        public event AdvTreeCellCancelEventHandler BeforeCheck;
        public event EventHandler SelectionChanged;
        public event TreeNodeMouseEventHandler NodeMouseUp;

        /// <summary>Every checked node, in tree order.</summary>
        public List<Node> CheckedNodes { get { var l = new List<Node>(); Collect(Nodes, l); return l; } }
        static void Collect(NodeCollection nc, List<Node> l) { foreach (Node n in nc) { if (n.Checked) l.Add(n); Collect(n.Nodes, l); } }

        public object DataSource { get { return _dataSource; } set { _dataSource = value; Bind(); } }
        public string DisplayMembers { get { return _display; } set { _display = value ?? ""; Bind(); } }
        public string GroupingMembers { get { return _grouping; } set { _grouping = value ?? ""; Bind(); } }

        internal bool OnBeforeCheck(Node n)
        {
            var e = new AdvTreeCellBeforeCheckEventArgs(eTreeAction.Code, n.Cells[0], n.Checked ? CheckState.Unchecked : CheckState.Checked);
            BeforeCheck?.Invoke(this, e);
            return !e.Cancel;
        }
        internal void OnAfterCheck(Node n)
        {
            AfterCheck?.Invoke(this, new AdvTreeCellEventArgs(eTreeAction.Code, n.Cells[0]));
            if (_updating == 0) Show();
        }

        public void BeginUpdate() { _updating++; }
        public void EndUpdate() { if (_updating > 0) _updating--; if (_updating == 0) Show(); }
        public void ExpandAll() { foreach (Node n in Nodes) n.ExpandAll(); if (_updating == 0) Show(); }
        public void CollapseAll() { foreach (Node n in Nodes) n.CollapseAll(); if (_updating == 0) Show(); }

        /// <summary>Rebuilds the nodes from DataSource, grouped by GroupingMembers, leaves showing DisplayMembers.</summary>
        void Bind()
        {
            var items = _dataSource as IList;
            if (items == null) return;
            Nodes.Clear();
            var groups = Members(_grouping);
            var display = Members(_display);
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var level = Nodes;
                foreach (var g in groups)
                {
                    var text = Value(item, g);
                    var group = level.FirstOrDefault(n => n.BindingIndex < 0 && n.Text == text);
                    if (group == null) { group = new Node(text); level.Add(group); }
                    level = group.Nodes;
                }
                var leaf = new Node(display.Length > 0 ? Value(item, display[0]) : item?.ToString()) { BindingIndex = i };
                foreach (var d in display.Skip(1)) leaf.Cells.Add(new Cell(Value(item, d)));
                level.Add(leaf);
            }
            if (_updating == 0) Show();
        }
        static string[] Members(string s) => s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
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
            }
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class TextBoxX : TextBox { }
}
