// Stand-in for the Telerik ribbon form and its elements, built on Windows Forms: the form's title bar is its ribbon
// bar, which shows the title and each tab's groups as captioned boxes of tool strip buttons, drop-down and split
// buttons with their menu items; the start menu's items sit under a "File" drop-down.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    /// <summary>An element of a ribbon or a menu; Click is raised with the element as sender.</summary>
    public abstract class RadItem
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public abstract string Text { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public event EventHandler Click;
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
        internal virtual ToolStripItem ToolItem => null;
        internal virtual Control ControlItem => null;
    }

    /// <summary>The elements an element, a group, a tab or the ribbon holds, kept in step with what shows them.</summary>
    public class RadItemOwnerCollection : IEnumerable<RadItem>
    {
        readonly List<RadItem> _items = new List<RadItem>();
        readonly ToolStripItemCollection _strip;
        readonly Control.ControlCollection _controls;
        internal RadItemOwnerCollection(ToolStripItemCollection strip) { _strip = strip; }
        internal RadItemOwnerCollection(Control.ControlCollection controls) { _controls = controls; }

        public int Count => _items.Count;
        public RadItem this[int index] => _items[index];

        public int Add(RadItem item)
        {
            _items.Add(item);
            if (_strip != null) _strip.Add(item.ToolItem);
            else _controls.Add(item.ControlItem);
            return _items.Count - 1;
        }

        public void AddRange(params RadItem[] items) { foreach (RadItem item in items) Add(item); }

        public void RemoveAt(int index)
        {
            RadItem item = _items[index];
            _items.RemoveAt(index);
            if (_strip != null) _strip.Remove(item.ToolItem);
            else _controls.Remove(item.ControlItem);
        }

        public IEnumerator<RadItem> GetEnumerator() => new List<RadItem>(_items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Telerik.WinControls.UI
{
    /// <summary>An element shown as one tool strip item.</summary>
    public abstract class RadToolItem<T> : RadItem where T : ToolStripItem, new()
    {
        protected readonly T Tool = new T();
        protected RadToolItem() { Tool.Margin = new Padding(0); Tool.Click += (s, e) => PerformClick(); }
        public override string Text { get { return Tool.Text; } set { Tool.Text = value; } }
        public override bool Enabled { get { return Tool.Enabled; } set { Tool.Enabled = value; } }
        internal override ToolStripItem ToolItem => Tool;
    }

    public class RadButtonElement : RadToolItem<ToolStripButton>
    {
        public RadButtonElement() { Tool.TextImageRelation = TextImageRelation.ImageAboveText; }
    }

    public class RadMenuItem : RadToolItem<ToolStripMenuItem> { }

    public class RadMenuSeparatorItem : RadToolItem<ToolStripSeparator> { }

    public class RadDropDownButtonElement : RadToolItem<ToolStripDropDownButton>
    {
        public RadDropDownButtonElement() { Items = new RadItemOwnerCollection(Tool.DropDownItems); }
        public RadItemOwnerCollection Items { get; }
    }

    /// <summary>A button with a menu; its button part runs DefaultItem.</summary>
    public class RadSplitButtonElement : RadToolItem<ToolStripSplitButton>
    {
        public RadSplitButtonElement()
        {
            Items = new RadItemOwnerCollection(Tool.DropDownItems);
            Tool.ButtonClick += (s, e) => DefaultItem?.PerformClick();
        }
        public RadItemOwnerCollection Items { get; }
        public RadItem DefaultItem { get; set; }
    }

    /// <summary>Grouped buttons; shown as part of their group.</summary>
    public class RadRibbonBarButtonGroup : RadToolItem<ToolStripLabel> { }

    /// <summary>A captioned box of the ribbon holding a strip of elements.</summary>
    public class RadRibbonBarGroup : RadItem
    {
        readonly GroupBox _box = new GroupBox { Height = 76 };
        readonly ToolStrip _strip = new ToolStrip { Location = new Point(4, 18), GripStyle = ToolStripGripStyle.Hidden, AutoSize = true, CanOverflow = false, Dock = DockStyle.None, Padding = new Padding(0) };
        public RadRibbonBarGroup()
        {
            _box.Controls.Add(_strip);
            _strip.SizeChanged += (s, e) => _box.Width = _strip.Width + 8;
            Items = new RadItemOwnerCollection(_strip.Items);
        }
        public RadItemOwnerCollection Items { get; }
        public override string Text { get { return _box.Text; } set { _box.Text = value; } }
        internal override Control ControlItem => _box;
    }

    /// <summary>A page of the ribbon: its groups side by side.</summary>
    public class RibbonTab : RadItem
    {
        readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, Padding = new Padding(2) };
        public RibbonTab() { Items = new RadItemOwnerCollection(_panel.Controls); }
        public RadItemOwnerCollection Items { get; }
        public override string Text { get; set; }
        internal override Control ControlItem => _panel;
    }

    public class RadRibbonBar : UserControl
    {
        readonly ToolStripDropDownButton _start = new ToolStripDropDownButton("File");
        readonly ToolStripLabel _caption = new ToolStripLabel { Font = new Font(SystemFonts.CaptionFont, FontStyle.Bold) };
        readonly Panel _tabs = new Panel { Dock = DockStyle.Fill };

        public RadRibbonBar()
        {
            Dock = DockStyle.Top;
            Height = 112;
            var top = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            top.Items.Add(_start);
            top.Items.Add(_caption);
            Controls.Add(_tabs);
            Controls.Add(top);
            CommandTabs = new RadItemOwnerCollection(_tabs.Controls);
            StartMenuItems = new RadItemOwnerCollection(_start.DropDownItems);
        }

        /// <summary>The window's title, shown on the bar's top strip.</summary>
        public override string Text { get { return _caption.Text; } set { _caption.Text = value; } }
        public RadItemOwnerCollection CommandTabs { get; }
        public RadItemOwnerCollection StartMenuItems { get; }
    }

    /// <summary>A window whose title bar is its ribbon bar's (the window has no caption of its own).</summary>
    public class RadRibbonForm : Form
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style &= ~0x00C00000;
                return cp;
            }
        }
    }

    public class RadLabel : Label { }
}
