// Stand-in for the Revit API (Autodesk.Revit.UI ribbon): panels and buttons an add-in adds at startup; the host prints them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    // Images (WPF ImageSource in the host) are typed object here: Mono has no WPF, and a member typed with a WPF
    // class would stop these classes from loading at all.
    public enum RibbonItemType { PushButton, PulldownButton, ToggleButton, RadioButtonGroup }
    public enum ContextualHelpType { Url }

    /// <summary>The stand-in has no help viewer: contextual help is taken and not shown.</summary>
    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType type, string path) { }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public object ToolTipImage { get; set; }
        public void SetContextualHelp(ContextualHelp help) { }
        internal abstract RibbonItem Make(RibbonPanel panel);
    }
    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        public object Image { get; set; }
        public object LargeImage { get; set; }
    }
    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) { AssemblyName = assemblyName; ClassName = className; }
        internal readonly string AssemblyName, ClassName;
        public string AvailabilityClassName { get; set; }
        internal override RibbonItem Make(RibbonPanel panel) => Fill(new PushButton(), panel);
        internal T Fill<T>(T b, RibbonPanel panel) where T : PushButton
        {
            b.Init(this, panel, this is ToggleButtonData ? RibbonItemType.ToggleButton : RibbonItemType.PushButton);
            b.AssemblyName = AssemblyName; b.ClassName = ClassName;
            return b;
        }
    }
    public class ToggleButtonData : PushButtonData
    {
        public ToggleButtonData(string name, string text, string assemblyName, string className) : base(name, text, assemblyName, className) { }
        internal override RibbonItem Make(RibbonPanel panel) => Fill(new ToggleButton(), panel);
    }
    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem Make(RibbonPanel panel) => new PulldownButton().Init(this, panel, RibbonItemType.PulldownButton);
    }
    public class RadioButtonGroupData : RibbonItemData
    {
        public RadioButtonGroupData(string name) : base(name) { }
        internal override RibbonItem Make(RibbonPanel panel) => new RadioButtonGroup().Init(this, panel, RibbonItemType.RadioButtonGroup);
    }

    public class RibbonItem
    {
        internal RibbonPanel Panel;
        internal RibbonItem Init(RibbonItemData d, RibbonPanel panel, RibbonItemType type)
        {
            panel.Host.Source.Items.Add(new Autodesk.Windows.RibbonItem { AutomationName = d.Name });
            Name = d.Name; ItemText = d.Text; ToolTip = d.ToolTip; LongDescription = d.LongDescription; Panel = panel; ItemType = type;
            if (d is ButtonData bd && this is RibbonButton rb) { rb.Image = bd.Image; rb.LargeImage = bd.LargeImage; }
            return this;
        }
        public string Name { get; private set; }
        public string ItemText { get; private set; }
        public string ToolTip { get; private set; }
        public string LongDescription { get; private set; }
        public RibbonItemType ItemType { get; private set; }
    }
    public class RibbonButton : RibbonItem
    {
        public object Image { get; set; }
        public object LargeImage { get; set; }
    }
    public class PushButton : RibbonButton
    {
        public string AssemblyName { get; internal set; }
        public string ClassName { get; internal set; }
    }
    public class ToggleButton : PushButton { }
    public class PulldownButton : RibbonButton
    {
        readonly List<PushButton> _items = new List<PushButton>();
        public PushButton AddPushButton(PushButtonData d) { var b = d.Fill(new PushButton(), Panel); _items.Add(b); return b; }
        public IList<RibbonItem> GetItems() => _items.Cast<RibbonItem>().ToList();
    }
    public class RadioButtonGroup : RibbonItem
    {
        readonly List<ToggleButton> _items = new List<ToggleButton>();
        public ToggleButton AddItem(ToggleButtonData d) { var b = d.Fill(new ToggleButton(), Panel); _items.Add(b); return b; }
        public IList<ToggleButton> GetItems() => _items.ToList();
    }

    public class RibbonPanel
    {
        readonly List<RibbonItem> _items = new List<RibbonItem>();
        internal RibbonPanel(string tab, string name)
        {
            Tab = tab; Name = name;
            var t = Autodesk.Windows.RibbonControl.Shared.Tabs.FirstOrDefault(x => x.Title == tab);
            if (t == null) Autodesk.Windows.RibbonControl.Shared.Tabs.Add(t = new Autodesk.Windows.RibbonTab { Title = tab });
            t.Panels.Add(Host);
        }
        internal Autodesk.Windows.RibbonPanel Host { get; } = new Autodesk.Windows.RibbonPanel();
        internal string Tab { get; }
        public string Name { get; }
        /// <summary>Stand-in's own: the index in GetItems() where the slide-out begins, or -1.</summary>
        public int SlideOutStart { get; private set; } = -1;
        public RibbonItem AddItem(RibbonItemData d)
        {
            if (_items.Any(i => i.Name == d.Name)) throw new ArgumentException("An item named " + d.Name + " is already in the panel.");
            var i = d.Make(this); _items.Add(i); return i;
        }
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b) => new List<RibbonItem> { AddItem(a), AddItem(b) };
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b, RibbonItemData c) => new List<RibbonItem> { AddItem(a), AddItem(b), AddItem(c) };
        public void AddSeparator() { }
        public void AddSlideOut() { if (SlideOutStart < 0) SlideOutStart = _items.Count; }
        public IList<RibbonItem> GetItems() => _items.ToList();
    }
}
