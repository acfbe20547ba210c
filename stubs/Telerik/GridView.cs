// Stand-in for the Telerik WinForms grid (RadGridView), its localization provider and a theme component, on Windows Forms:
// the grid shows its data source in a DataGridView, one column per browsable property of the items (the property's display
// name as header; read-only properties can't be edited).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public enum RadGridViewEnterKeyMode { EnterMovesToNextRow }

    public class GridViewDataColumn
    {
        internal readonly DataGridViewColumn Column;
        internal GridViewDataColumn(DataGridViewColumn column) { Column = column; }
        public int Index => Column.Index;
        public ContentAlignment TextAlignment
        {
            get { return (ContentAlignment)Column.DefaultCellStyle.Alignment; }
            set { Column.DefaultCellStyle.Alignment = (DataGridViewContentAlignment)value; }
        }
    }

    public class GridViewColumnCollection : IEnumerable<GridViewDataColumn>
    {
        readonly DataGridView _view;
        internal GridViewColumnCollection(DataGridView view) { _view = view; }
        public void Clear() => _view.Columns.Clear();
        public IEnumerator<GridViewDataColumn> GetEnumerator() => _view.Columns.Cast<DataGridViewColumn>().Select(c => new GridViewDataColumn(c)).ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The grid's rows and what the user may do with them.</summary>
    public class MasterGridViewTemplate : ISupportInitialize
    {
        readonly DataGridView _view;
        internal MasterGridViewTemplate(DataGridView view) { _view = view; }
        public bool AllowAddNewRow { get { return _view.AllowUserToAddRows; } set { _view.AllowUserToAddRows = value; } }
        public bool AllowDeleteRow { get { return _view.AllowUserToDeleteRows; } set { _view.AllowUserToDeleteRows = value; } }
        public bool AllowColumnReorder { get { return _view.AllowUserToOrderColumns; } set { _view.AllowUserToOrderColumns = value; } }
        public bool AllowCellContextMenu { get; set; } = true;
        public bool AllowColumnChooser { get; set; } = true;
        /// <summary>Reads the rows again from the data source.</summary>
        public void Refresh() { (_view.BindingContext?[_view.DataSource] as CurrencyManager)?.Refresh(); _view.Refresh(); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ContextMenuOpeningEventArgs : CancelEventArgs { }

    public class RadGridView : UserControl, ISupportInitialize
    {
        readonly DataGridView _view = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, RowHeadersVisible = false, AllowUserToAddRows = false };
        public RadGridView()
        {
            Controls.Add(_view);
            MasterTemplate = new MasterGridViewTemplate(_view);
            Columns = new GridViewColumnCollection(_view);
        }
        public MasterGridViewTemplate MasterTemplate { get; }
        public GridViewColumnCollection Columns { get; }
        public string ThemeName { get; set; }
        public RadGridViewEnterKeyMode EnterKeyMode { get; set; }

        /// <summary>Binding a list makes a column for each browsable property of its items.</summary>
        public object DataSource
        {
            get { return _view.DataSource; }
            set
            {
                if (value != null && _view.Columns.Count == 0)
                    foreach (PropertyDescriptor p in ListBindingHelper.GetListItemProperties(value))
                        _view.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = p.Name, Name = p.Name, HeaderText = p.DisplayName, ReadOnly = p.IsReadOnly });
                _view.DataSource = value;
            }
        }

        public void BeginUpdate() { _view.SuspendLayout(); }
        public void EndUpdate() { _view.ResumeLayout(); }
        public void BestFitColumns() => _view.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace Telerik.WinControls.UI.Localization
{
    /// <summary>The grid's texts by id; a derived provider translates them.</summary>
    public class RadGridLocalizationProvider
    {
        public virtual string GetLocalizedString(string id) => id;
    }
}

namespace Telerik.WinControls.Localization
{
    public static class LocalizationProvider<T> where T : class
    {
        public static T CurrentProvider { get; set; }
    }
}

namespace Telerik.WinControls.Themes
{
    /// <summary>A theme the grid can name; the stand-in draws no themes.</summary>
    public class Office2010SilverTheme : Component { }
}
