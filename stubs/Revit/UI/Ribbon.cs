// Stand-in for the Revit API (Autodesk.Revit.UI ribbon): panels and buttons an add-in adds at startup; the host prints them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    // Images (WPF ImageSource in the host) are typed object here: Mono has no WPF, and a member typed with a WPF
    // class would stop these classes from loading at all.
    public enum RibbonItemType { PushButton, PulldownButton, SplitButton, ToggleButton, RadioButtonGroup, ComboBox, TextBox, StackedItems }
    public enum ContextualHelpType { None, Url, ContextId, ChmFile }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType type, string path) { HelpType = type; HelpPath = path; }
        public ContextualHelpType HelpType { get; }
        public string HelpPath { get; }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        object _ttimage;
        public object ToolTipImage { get { return _ttimage; } set { _ttimage = value; } }
        internal ContextualHelp Help;
        public void SetContextualHelp(ContextualHelp help) { Help = help; }
        internal abstract RibbonItem Make(RibbonPanel panel);
    }
    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        object _image, _large;
        public object Image { get { return _image; } set { _image = value; } }
        public object LargeImage { get { return _large; } set { _large = value; } }
    }
    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
        internal override RibbonItem Make(RibbonPanel panel) => Fill(new PushButton(), panel);
        internal T Fill<T>(T b, RibbonPanel panel) where T : PushButton
        {
            b.Init(this, panel, this is ToggleButtonData ? RibbonItemType.ToggleButton : RibbonItemType.PushButton);
            b.AssemblyName = AssemblyName; b.ClassName = ClassName; b.AvailabilityClassName = AvailabilityClassName;
            return b;
        }
    }
    public class ToggleButtonData : PushButtonData
    {
        public ToggleButtonData(string name, string text) : base(name, text, "", "") { }
        public ToggleButtonData(string name, string text, string assemblyName, string className) : base(name, text, assemblyName, className) { }
        internal override RibbonItem Make(RibbonPanel panel) => Fill(new ToggleButton(), panel);
    }
    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem Make(RibbonPanel panel) { var b = new PulldownButton(); b.Init(this, panel, RibbonItemType.PulldownButton); return b; }
    }
    public class RadioButtonGroupData : RibbonItemData
    {
        public RadioButtonGroupData(string name) : base(name) { }
        internal override RibbonItem Make(RibbonPanel panel) { var b = new RadioButtonGroup(); b.Init(this, panel, RibbonItemType.RadioButtonGroup); return b; }
    }

    public class RibbonItem
    {
        internal RibbonPanel Panel;
        Autodesk.Windows.RibbonItem _host;
        /// <summary>The host ribbon's own item behind this one.</summary>
        internal Autodesk.Windows.RibbonItem getRibbonItem() => _host;
        internal void Init(RibbonItemData d, RibbonPanel panel, RibbonItemType type)
        {
            _host = new Autodesk.Windows.RibbonItem { Id = d.Name, Text = d.Text, AutomationName = d.Name };
            panel.Host?.Source.Items.Add(_host);
            Name = d.Name; ItemText = d.Text; ToolTip = d.ToolTip; LongDescription = d.LongDescription; Panel = panel; ItemType = type;
            if (d is ButtonData bd && this is RibbonButton rb) { rb.Image = bd.Image; rb.LargeImage = bd.LargeImage; }
        }
        public string Name { get; private set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public RibbonItemType ItemType { get; private set; }
        public void SetContextualHelp(ContextualHelp help) { }
    }
    public class RibbonButton : RibbonItem
    {
        object _image, _large;
        public object Image { get { return _image; } set { _image = value; } }
        public object LargeImage { get { return _large; } set { _large = value; } }
    }
    public class PushButton : RibbonButton
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
    }
    public class ToggleButton : PushButton { }
    public class PulldownButton : RibbonButton
    {
        readonly List<PushButton> _items = new List<PushButton>();
        public PushButton AddPushButton(PushButtonData d) { var b = d.Fill(new PushButton(), Panel); _items.Add(b); return b; }
        public void AddSeparator() { }
        public IList<RibbonItem> GetItems() => _items.Cast<RibbonItem>().ToList();
    }
    public class RadioButtonGroup : RibbonItem
    {
        readonly List<ToggleButton> _items = new List<ToggleButton>();
        public ToggleButton AddItem(ToggleButtonData d) { var b = d.Fill(new ToggleButton(), Panel); _items.Add(b); if (Current == null) Current = b; return b; }
        public ToggleButton Current { get; set; }
        public IList<ToggleButton> GetItems() => _items.ToList();
    }

    public class RibbonPanel
    {
        readonly List<RibbonItem> _items = new List<RibbonItem>();
        internal RibbonPanel(string tab, string name)
        {
            Tab = tab; Name = name; Title = name;
            var t = Autodesk.Windows.RibbonControl.Shared.Tabs.FirstOrDefault(x => x.Title == tab);
            if (t == null) Autodesk.Windows.RibbonControl.Shared.Tabs.Add(t = new Autodesk.Windows.RibbonTab { Title = tab, Id = tab, Name = tab });
            Host = new Autodesk.Windows.RibbonPanel { Source = new Autodesk.Windows.RibbonPanelSource { Title = name } };
            t.Panels.Add(Host);
        }
        internal Autodesk.Windows.RibbonPanel Host { get; }
        internal string Tab { get; }
        public string Name { get; set; }
        public string Title { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        /// <summary>Stand-in's own: the index in GetItems() where the slide-out begins, or -1.</summary>
        public int SlideOutStart { get; private set; } = -1;
        public RibbonItem AddItem(RibbonItemData d)
        {
            if (_items.Any(i => i.Name == d.Name)) throw new Exceptions.ArgumentException("An item named " + d.Name + " is already in the panel.");
            var i = d.Make(this); _items.Add(i); return i;
        }
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b) => new List<RibbonItem> { AddItem(a), AddItem(b) };
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b, RibbonItemData c) => new List<RibbonItem> { AddItem(a), AddItem(b), AddItem(c) };
        public void AddSeparator() { }
        public void AddSlideOut() { if (SlideOutStart < 0) SlideOutStart = _items.Count; }
        public IList<RibbonItem> GetItems() => _items.ToList();
    }
}
