/*
 * Finds the Autodesk.Windows ribbon item for a Revit ribbon item by scanning every tab and panel
 * of the live ribbon. It returns the first top-level panel item whose AutomationName equals the
 * item's Name, or null when none matches.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Altavan.Library;
using UIFramework;

namespace Altavan.RevitXT.Library.Interfaces
{
    public class SearchItemUIRevitItemConverter
        : IUIRevitItemConverter
    {
        public Autodesk.Windows.RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item)
        {
            foreach (var ribbonTab in UIFramework.RevitRibbonControl.RibbonControl.Tabs)
            {
                foreach (var panel in ribbonTab.Panels)
                {
                    foreach (var panelItem in panel.Source.Items)
                    {
                        if (panelItem.AutomationName == item.Name)
                        {
                            return panelItem;
                        }
                    }
                }
            }
            return null;
        }
    }
}
