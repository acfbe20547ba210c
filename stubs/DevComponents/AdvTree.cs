// Stand-in for DevComponents AdvTree: a tree of nodes with check boxes and cells, bound to a list through
// DataSource: GroupingMembers (comma-separated property names) make nested group nodes, DisplayMembers the
// leaf cells (one column each), and each leaf keeps the index of its item in BindingIndex. A Windows Forms TreeView
// shows it. With CellEdit on, EditCell edits a cell of an editable column in a text box, masked text box or drop-down
// list (or the control ProvideCustomCellEditor hands in) until EndCellEditing or CancelCellEdit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.AdvTree
{
    public enum eMultiSelectRule { SameParent, AnyNode }
    public enum eSelectionStyle { HighlightCells }
    public enum eCellEditorType { TextBox, MaskedTextBox, ComboBoxDropDownList }
    public enum eTreeAction { Code, Keyboard, Mouse }

    public class Cell
    {
        internal Cell(Node parent, string text) { Parent = parent; Text = text; }
        public string Text { get; set; }
        public Node Parent { get; }
        public AdvTree TreeControl => Parent.Tree;
        public eCellEditorType EditorType { get; set; }
    }

    public class ColumnHeader
    {
        public string Text { get; set; }
        public bool Editable { get; set; }
        public ColumnWidth Width { get; } = new ColumnWidth();
    }

    /// <summary>A column's width in pixels (the tree shown has no columns to size).</summary>
    public class ColumnWidth
    {
        public int Absolute { get; set; }
    }

    /// <summary>A control that edits a cell in the tree's place.</summary>
    public interface ICellEditControl
    {
        void BeginEdit();
        void EndEdit();
        object CurrentValue { get; set; }
        event EventHandler CancelEdit;
        event EventHandler EditComplete;
        bool EditWordWrap { get; set; }
    }

    public class CellEditEventArgs : EventArgs
    {
        public CellEditEventArgs(Cell cell, eTreeAction action, string newText) { Cell = cell; Action = action; NewText = newText; }
        public Cell Cell { get; }
        public eTreeAction Action { get; }
        public string NewText { get; set; }
        public bool Cancel { get; set; }
    }
    public class CustomCellEditorEventArgs : EventArgs
    {
        public CustomCellEditorEventArgs(Cell cell) { Cell = cell; }
        public Cell Cell { get; }
        public ICellEditControl EditControl { get; set; }
    }
    public delegate void CellEditEventHandler(object sender, CellEditEventArgs e);
    public delegate void CustomCellEditorEventHandler(object sender, CustomCellEditorEventArgs e);

    public class Node
    {
        bool _checked;
        public List<Cell> Cells { get; } = new List<Cell>();
        public Node() : this("") { }
        public Node(string text) { Nodes = new NodeCollection(null, this); Cells.Add(new Cell(this, text)); }
        internal AdvTree _tree;
        internal NodeCollection _collection;
        internal AdvTree Tree => Parent != null ? Parent.Tree : _tree;
        public string Text { get { return Cells[0].Text; } set { Cells[0].Text = value; } }
        public string Name { get; set; }
        public object Tag { get; set; }
        public System.Drawing.Image Image { get; set; }
        public System.Drawing.Image ImageExpanded { get; set; }
        public Node Parent { get; internal set; }
        /// <summary>The texts of the node and its parents, joined by the tree's PathSeparator.</summary>
        public string FullPath => Parent == null ? Text : Parent.FullPath + (Tree?.PathSeparator ?? ";") + Text;
        public NodeCollection Nodes { get; }
        public int BindingIndex { get; internal set; } = -1;
        public bool CheckBoxVisible { get; set; } = true;
        public bool Expanded { get; private set; }
        public bool HasChildNodes => Nodes.Count > 0;
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                Tree?.OnBeforeCheck(this);
                _checked = value;
                Tree?.OnAfterCheck(this);
            }
        }
        /// <summary>Checked, or indeterminate when only some of the nodes below it are checked.</summary>
        public CheckState CheckState => _checked ? CheckState.Checked : Tree_Any(Nodes) ? CheckState.Indeterminate : CheckState.Unchecked;
        static bool Tree_Any(NodeCollection nodes) => nodes.Any(n => n.Checked || Tree_Any(n.Nodes));
        public void Expand() { Expanded = true; }
        public void Collapse() { Expanded = false; }
        public void ExpandAll() { Expanded = true; foreach (Node n in Nodes) n.ExpandAll(); }
        public void CollapseAll() { Expanded = false; foreach (Node n in Nodes) n.CollapseAll(); }
        public void Remove() { _collection?.Remove(this); }
        /// <summary>A copy of the node and all nodes below it, in no tree.</summary>
        public Node DeepCopy()
        {
            var copy = new Node(Text) { Name = Name, Tag = Tag, Image = Image, ImageExpanded = ImageExpanded, CheckBoxVisible = CheckBoxVisible, BindingIndex = BindingIndex, Expanded = Expanded, _checked = _checked };
            copy.Cells.AddRange(Cells.Skip(1).Select(c => new Cell(copy, c.Text)));
            foreach (Node n in Nodes) copy.Nodes.Add(n.DeepCopy());
            return copy;
        }
    }

    public class NodeCollection : IEnumerable<Node>
    {
        readonly List<Node> _nodes = new List<Node>();
        readonly AdvTree _tree;
        readonly Node _owner;
        internal NodeCollection(AdvTree tree, Node owner = null) { _tree = tree; _owner = owner; }
        public int Count => _nodes.Count;
        public Node this[int i] => _nodes[i];
        internal Node Add(string text) { var n = new Node(text); Add(n); return n; }
        public int Add(Node n) { n.Remove(); n.Parent = _owner; n._tree = _tree; n._collection = this; _nodes.Add(n); return _nodes.Count - 1; }
        internal void Remove(Node n) { _nodes.Remove(n); n.Parent = null; n._tree = null; n._collection = null; }
        public void Clear() { foreach (var n in _nodes.ToList()) Remove(n); }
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
    public class AdvTreeNodeEventArgs : EventArgs
    {
        internal AdvTreeNodeEventArgs(Node node) { Node = node; }
        public Node Node { get; }
    }
    public delegate void AdvTreeNodeEventHandler(object sender, AdvTreeNodeEventArgs e);
    public class DataNodeEventArgs : EventArgs
    {
        internal DataNodeEventArgs(Node node, object dataItem) { Node = node; DataItem = dataItem; }
        public Node Node { get; }
        public object DataItem { get; }
    }
    public delegate void DataNodeEventHandler(object sender, DataNodeEventArgs e);
    public delegate void AdvTreeCellEventHandler(object sender, AdvTreeCellEventArgs e);
    public delegate void AdvTreeCellCancelEventHandler(object sender, AdvTreeCellBeforeCheckEventArgs e);
    public delegate void TreeNodeMouseEventHandler(object sender, TreeNodeMouseEventArgs e);

    public class AdvTree : UserControl, System.ComponentModel.ISupportInitialize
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
            _view.AfterSelect += (s, e) => { if (!_syncing) SelectedNode = e.Node.Tag as Node; };
            _view.NodeMouseDoubleClick += (s, e) => { if (e.Node.Tag is Node n) EditCell(n.Cells[0], eTreeAction.Mouse); };
            _view.NodeMouseClick += (s, e) => NodeMouseUp?.Invoke(this, new TreeNodeMouseEventArgs(e.Node.Tag as Node, e.Button, e.Clicks, e.X, e.Y));
        }

        public NodeCollection Nodes { get; }
        public bool MultiSelect { get; set; }
        public eMultiSelectRule MultiSelectRule { get; set; }
        public List<Node> SelectedNodes { get; } = new List<Node>();
        public string PathSeparator { get; set; } = ";";
        // The look and behaviour settings of the designer: kept, Windows Forms draws the tree its own way.
        public DevComponents.DotNetBar.ElementStyle BackgroundStyle { get; } = new DevComponents.DotNetBar.ElementStyle();
        public bool DragDropEnabled { get; set; }
        public bool FullRowSelect { get; set; }
        public string LicenseKey { get; set; }
        public eSelectionStyle SelectionBoxStyle { get; set; }
        public event AdvTreeNodeEventHandler AfterNodeSelect;
        /// <summary>The first selected node; setting it selects that node alone.</summary>
        public Node SelectedNode
        {
            get { return SelectedNodes.FirstOrDefault(); }
            set
            {
                SelectedNodes.Clear();
                if (value != null) SelectedNodes.Add(value);
                var shown = Find(_view.Nodes, value);
                if (shown != null && _view.SelectedNode != shown) { _syncing = true; _view.SelectedNode = shown; _syncing = false; }
                AfterNodeSelect?.Invoke(this, new AdvTreeNodeEventArgs(value));
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>The index of the selected node among the top nodes (-1: none); -1 clears the selection.</summary>
        public int SelectedIndex
        {
            get { return SelectedNode == null ? -1 : Nodes.ToList().IndexOf(SelectedNode); }
            set { SelectedNode = value < 0 ? null : Nodes[value]; }
        }
        public event EventHandler SelectionChanged;
        /// <summary>The bound item of the selected node.</summary>
        public object SelectedValue => SelectedNode != null && SelectedNode.BindingIndex >= 0 ? _items[SelectedNode.BindingIndex] : null;
        public List<ColumnHeader> Columns { get; } = new List<ColumnHeader>();
        public bool CellEdit { get; set; }
        public event CellEditEventHandler BeforeCellEdit;
        public event CellEditEventHandler CellEditEnding;
        public event CustomCellEditorEventHandler ProvideCustomCellEditor;
        public event AdvTreeCellEventHandler AfterCheck;
        public event AdvTreeCellCancelEventHandler BeforeCheck;
        public event TreeNodeMouseEventHandler NodeMouseUp;
        /// <summary>Raised for each node made for an item of DataSource.</summary>
        public event DataNodeEventHandler DataNodeCreated;
        public void SelectNode(Node node, eTreeAction action) { SelectedNode = node; }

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
        /// <summary>The designer's initialization: an update.</summary>
        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();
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
            while (Columns.Count < _display.Length) Columns.Add(new ColumnHeader { Text = _display[Columns.Count] });
            if (_updating == 0) Show();
        }
        static string[] Members(string s) => (s ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        static string Value(object item, string member) => item?.GetType().GetProperty(member)?.GetValue(item, null)?.ToString() ?? "";

        Cell _editCell;
        Control _editor;

        /// <summary>Starts editing the cell, when cell editing is on and its column is editable: BeforeCellEdit may cancel it or
        /// choose the editor; a control that ProvideCustomCellEditor hands in is used instead of the editor type's own.</summary>
        public void EditCell(Cell cell, eTreeAction action)
        {
            var column = cell.Parent.Cells.IndexOf(cell);
            if (!CellEdit || column >= Columns.Count || !Columns[column].Editable) return;
            CancelCellEdit(action);
            SelectedNode = cell.Parent;
            var before = new CellEditEventArgs(cell, action, cell.Text);
            BeforeCellEdit?.Invoke(this, before);
            if (before.Cancel) return;
            var custom = new CustomCellEditorEventArgs(cell);
            ProvideCustomCellEditor?.Invoke(this, custom);
            _editCell = cell;
            _editor = custom.EditControl as Control ?? (cell.EditorType == eCellEditorType.MaskedTextBox ? new MaskedTextBox()
                : cell.EditorType == eCellEditorType.ComboBoxDropDownList ? new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList } : (Control)new TextBox());
            Controls.Add(_editor);
            _editor.BringToFront();
            var shown = Find(_view.Nodes, cell.Parent);
            if (shown != null) { shown.EnsureVisible(); _editor.SetBounds(shown.Bounds.Left, shown.Bounds.Top, Math.Max(_editor.Width, shown.Bounds.Width), _editor.Height); }
            if (custom.EditControl != null)
            {
                custom.EditControl.CurrentValue = cell.Text;
                custom.EditControl.EditComplete += EditComplete;
                custom.EditControl.CancelEdit += EditCancelled;
                custom.EditControl.BeginEdit();
            }
            else
            {
                _editor.Text = cell.Text;
                _editor.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) EndCellEditing(eTreeAction.Keyboard); else if (e.KeyCode == Keys.Escape) CancelCellEdit(eTreeAction.Keyboard); };
                _editor.Focus();
            }
        }
        void EditComplete(object sender, EventArgs e) => EndCellEditing(eTreeAction.Code);
        void EditCancelled(object sender, EventArgs e) => CancelCellEdit(eTreeAction.Code);

        /// <summary>Ends the edit with the editor's value: CellEditEnding may change it or cancel (the edit goes on).</summary>
        public bool EndCellEditing(eTreeAction action)
        {
            if (_editCell == null) return false;
            var ending = new CellEditEventArgs(_editCell, action, (_editor as ICellEditControl)?.CurrentValue?.ToString() ?? _editor.Text);
            CellEditEnding?.Invoke(this, ending);
            if (ending.Cancel) return false;
            _editCell.Text = ending.NewText;
            CancelCellEdit(action);
            return true;
        }

        public void CancelCellEdit(eTreeAction action)
        {
            if (_editCell == null) return;
            if (_editor is ICellEditControl c) { c.EditComplete -= EditComplete; c.CancelEdit -= EditCancelled; c.EndEdit(); }
            Controls.Remove(_editor);
            _editCell = null;
            _editor = null;
            if (_updating == 0) Show();
        }

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); Show(); }

        /// <summary>Puts the nodes into the Windows Forms tree that shows them.</summary>
        void Show()
        {
            if (!IsHandleCreated && !Visible) return;
            _syncing = true;
            try
            {
                _view.BeginUpdate();
                _view.CheckBoxes = Nodes.Count == 0 || Nodes.Any(n => n.CheckBoxVisible);
                _view.Nodes.Clear();
                Fill(_view.Nodes, Nodes);
                _view.EndUpdate();
            }
            finally { _syncing = false; }
        }
        static TreeNode Find(TreeNodeCollection nodes, Node node)
        {
            foreach (TreeNode t in nodes) { var found = t.Tag == node ? t : Find(t.Nodes, node); if (found != null) return found; }
            return null;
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
