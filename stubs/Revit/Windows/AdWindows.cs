// Stand-in for Autodesk.Windows (the host's ribbon control) and UIFramework.RevitRibbonControl: tabs and tooltips only.
using System;
using System.Collections.Generic;

namespace Autodesk.Windows
{
    // Images are typed object: Mono has no WPF (see the Revit ribbon stand-in).
    public class RibbonControl
    {
        internal static readonly RibbonControl Shared = new RibbonControl();
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
    }
    public class RibbonTab
    {
        public string Title { get; internal set; }
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
    }
    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; } = new RibbonPanelSource();
    }
    public class RibbonPanelSource
    {
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }
    public class RibbonItem
    {
        public string AutomationName { get; internal set; }
        public object ToolTip { get; set; }
    }
    /// <summary>The stand-in shows no tooltips: what is set is kept and not shown.</summary>
    public class RibbonToolTip
    {
        public string Title { get; set; }
        public object Content { get; set; }
        public object ExpandedContent { get; set; }
        public Uri ExpandedVideo { get; set; }
        public object ExpandedImage { get; set; }
        public bool IsHelpEnabled { get; set; }
        public bool IsProgressive { get; set; }
    }
    public static class ComponentManager { public static RibbonControl Ribbon => RibbonControl.Shared; }
}

namespace UIFramework
{
    public static class RevitRibbonControl { public static Autodesk.Windows.RibbonControl RibbonControl => Autodesk.Windows.RibbonControl.Shared; }
}
