// Stand-in for Telerik's drop-down list (RadDropDownList), built on a Windows Forms combo box: items with a text and a
// value (the bound object when bound to a list), binding to a list through DisplayMember (the first item is selected),
// the selected item and index, and the SelectedIndexChanged event. Themes, sizing modes and the root element's sizes are
// kept but change nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls
{
    public enum RadDropDownStyle { DropDown, DropDownList }
}

namespace Telerik.WinControls.UI.Data
{
    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(int position) { Position = position; }
        public int Position { get; }
    }
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);
}

namespace Telerik.WinControls.UI
{
    public enum SizingMode { UpDown }

    public class RadListDataItem
    {
        public RadListDataItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        public object Value { get; set; }
        public override string ToString() => Text;
    }

    public class RadElement
    {
        public Size MinSize { get; set; }
    }

    public class RadListDataItemCollection : IEnumerable<RadListDataItem>
    {
        readonly List<RadListDataItem> _items = new List<RadListDataItem>();
        readonly Action _changed;
        internal RadListDataItemCollection(Action changed) { _changed = changed; }
        public int Count => _items.Count;
        public RadListDataItem this[int index] => _items[index];
        public void Add(string text) => Add(new RadListDataItem(text, text));
        public void Add(RadListDataItem item) { _items.Add(item); _changed(); }
        public void Clear() { _items.Clear(); _changed(); }
        public int IndexOf(string text) => _items.FindIndex(i => i.Text == text);
        internal void Reset(IEnumerable<RadListDataItem> items) { _items.Clear(); _items.AddRange(items); _changed(); }
        public IEnumerator<RadListDataItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RadDropDownList : Control, ISupportInitialize
    {
        readonly ComboBox _box = new ComboBox { Dock = DockStyle.Fill };
        object _dataSource;
        string _displayMember = "";

        public RadDropDownList()
        {
            Size = new Size(125, 20);
            Items = new RadListDataItemCollection(() => { _box.Items.Clear(); _box.Items.AddRange(Items.Select(i => (object)i.Text).ToArray()); });
            _box.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, new PositionChangedEventArgs(_box.SelectedIndex));
            Controls.Add(_box);
        }

        public RadListDataItemCollection Items { get; }
        public string ThemeName { get; set; }
        public Size DropDownMinSize { get; set; }
        public SizingMode DropDownSizingMode { get; set; }
        public RadElement RootElement { get; } = new RadElement();
        public RadDropDownStyle DropDownStyle
        {
            get { return _box.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown; }
            set { _box.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }
        public event PositionChangedEventHandler SelectedIndexChanged;

        /// <summary>A list of objects: one item each, its text the DisplayMember property (or the object's text); the first is selected.</summary>
        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; Bind(); if (Items.Count > 0) SelectedIndex = 0; }
        }
        public string DisplayMember
        {
            get { return _displayMember; }
            set { _displayMember = value ?? ""; var index = SelectedIndex; Bind(); if (index < Items.Count) SelectedIndex = index; }
        }
        void Bind()
        {
            if (_dataSource is IEnumerable list)
                Items.Reset(list.Cast<object>().Select(o => new RadListDataItem(TextOf(o), o)));
        }
        string TextOf(object o) => (_displayMember.Length > 0 ? o.GetType().GetProperty(_displayMember)?.GetValue(o) : o)?.ToString() ?? "";

        public int SelectedIndex { get { return _box.SelectedIndex; } set { _box.SelectedIndex = value; } }
        public RadListDataItem SelectedItem => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null;
        public override string Text { get { return _box.Text; } set { _box.Text = value; } }
        public void BeginUpdate() => _box.BeginUpdate();
        public void EndUpdate() => _box.EndUpdate();
        public void BeginInit() { }
        public void EndInit() { }
    }
}
