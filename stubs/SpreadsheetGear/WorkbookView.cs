// Stand-in for SpreadsheetGear's workbook control: a Windows Forms grid showing the active worksheet of the
// active workbook (values, fonts, fills, column widths, frozen panes), a tab per sheet below it and a context
// menu to copy and paste cells. Typed values go into the cells; the selection is the worksheet's. Changes made
// to the workbook in code show when the last lock is released.
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
    public class WorkbookView : UserControl
    {
        readonly DataGridView _grid;
        readonly ToolStrip _tabs;
        Font _bold;
        Workbook _workbook;
        int _locks;
        bool _showing;

        public WorkbookView()
        {
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill, VirtualMode = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false, SelectionMode = DataGridViewSelectionMode.CellSelect, RowHeadersWidth = 50,
            };
            _grid.CellValueNeeded += (s, e) => { if (Sheet != null) e.Value = ((Range)Cell(e.RowIndex, e.ColumnIndex)).Text(Sheet.Get(e.RowIndex, e.ColumnIndex, false)); };
            _grid.CellValuePushed += (s, e) => { if (Sheet != null) Cell(e.RowIndex, e.ColumnIndex).Value = e.Value as string; };
            _grid.CellFormatting += Format;
            _grid.SelectionChanged += (s, e) => KeepSelection();
            _grid.RowPostPaint += (s, e) => TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(),
                _grid.Font, new Rectangle(e.RowBounds.Left, e.RowBounds.Top, _grid.RowHeadersWidth - 4, e.RowBounds.Height), System.Drawing.Color.Black, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            _tabs = new ToolStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden };
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Items.Add("Copy", null, (s, e) => Copy());
            ContextMenuStrip.Items.Add("Paste", null, (s, e) => Paste());
            _grid.ContextMenuStrip = ContextMenuStrip;
            Controls.Add(_grid);
            Controls.Add(_tabs);
        }

        Worksheet Sheet => _workbook?.Active;
        IRange Cell(int row, int col) => new Range(Sheet, row, col, row, col);

        public IWorkbook ActiveWorkbook
        {
            get { return _workbook; }
            set { _workbook = (Workbook)value; ShowSheet(); }
        }

        /// <summary>The selected cells of the active worksheet.</summary>
        public IRange RangeSelection => Sheet?.Selection;

        public void GetLock() { _locks++; }
        public void ReleaseLock() { if (_locks > 0 && --_locks == 0) ShowSheet(); }
        public void EndEdit() { _grid.EndEdit(); }

        /// <summary>Shows the active worksheet: its tabs, its cells (with room to type below and right of the used ones) and its selection.</summary>
        void ShowSheet()
        {
            if (_locks > 0) return;
            _showing = true;
            try
            {
                _tabs.Items.Clear();
                _grid.RowCount = 0;
                if (Sheet == null) return;
                foreach (Worksheet ws in _workbook.List)
                {
                    var w = ws;
                    _tabs.Items.Add(new ToolStripButton(ws.Name, null, (s, e) => { w.Select(); ShowSheet(); }) { Checked = ws == Sheet });
                }
                var used = (Range)Sheet.UsedRange;
                _grid.ColumnCount = Math.Max(used.C2 + 6, 26);
                for (int c = 0; c < _grid.ColumnCount; c++)
                {
                    DataGridViewColumn col = _grid.Columns[c];
                    double width;
                    col.HeaderText = ColumnName(c);
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    col.Width = Sheet.Widths.TryGetValue(c, out width) ? (int)(width * 7) + 5 : 64;
                    col.Frozen = Sheet.FreezePanes && c < Sheet.SplitColumns;
                }
                _grid.RowCount = Math.Max(used.R2 + 21, 100);
                for (int r = 0; Sheet.FreezePanes && r < Sheet.SplitRows; r++) _grid.Rows[r].Frozen = true;
                Range sel = Sheet.Selection;
                _grid.CurrentCell = _grid[Math.Min(sel.C1, _grid.ColumnCount - 1), Math.Min(sel.R1, _grid.RowCount - 1)];
                _grid.ClearSelection();
                for (int r = sel.R1; r <= Math.Min(sel.R2, _grid.RowCount - 1); r++)
                    for (int c = sel.C1; c <= Math.Min(sel.C2, _grid.ColumnCount - 1); c++) _grid[c, r].Selected = true;
                _grid.Invalidate();
            }
            finally { _showing = false; }
        }

        static string ColumnName(int c) => c < 26 ? ((char)('A' + c)).ToString() : ColumnName(c / 26 - 1) + (char)('A' + c % 26);

        void KeepSelection()
        {
            if (_showing || Sheet == null || _grid.SelectedCells.Count == 0) return;
            var cells = _grid.SelectedCells.Cast<DataGridViewCell>().ToList();
            Sheet.Selection = new Range(Sheet, cells.Min(c => c.RowIndex), cells.Min(c => c.ColumnIndex), cells.Max(c => c.RowIndex), cells.Max(c => c.ColumnIndex));
        }

        void Format(object sender, DataGridViewCellFormattingEventArgs e)
        {
            Cell c = Sheet?.Get(e.RowIndex, e.ColumnIndex, false);
            if (c == null) return;
            if (c.Fill.HasValue) e.CellStyle.BackColor = c.Fill.Value.ToColor();
            if (c.FontColor.HasValue && !c.FontColor.Value.IsTransparent) e.CellStyle.ForeColor = c.FontColor.Value.ToColor();
            if (c.Bold) e.CellStyle.Font = _bold ?? (_bold = new Font(_grid.Font, FontStyle.Bold));
            if (c.Value is double) e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        /// <summary>Puts the selected cells on the clipboard as tab-separated lines.</summary>
        void Copy()
        {
            Range sel = Sheet?.Selection;
            if (sel == null) return;
            var sb = new StringBuilder();
            for (int r = sel.R1; r <= sel.R2; r++)
                sb.AppendLine(string.Join("\t", Enumerable.Range(sel.C1, sel.C2 - sel.C1 + 1).Select(c => sel.Text(Sheet.Get(r, c, false)))));
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>Writes tab-separated lines from the clipboard into the cells from the selection's top left on.</summary>
        void Paste()
        {
            Range sel = Sheet?.Selection;
            if (sel == null || !Clipboard.ContainsText()) return;
            var lines = Clipboard.GetText().TrimEnd('\r', '\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                var values = lines[i].TrimEnd('\r').Split('\t');
                for (int j = 0; j < values.Length; j++) Cell(sel.R1 + i, sel.C1 + j).Value = values[j];
            }
            ShowSheet();
        }
    }
}
