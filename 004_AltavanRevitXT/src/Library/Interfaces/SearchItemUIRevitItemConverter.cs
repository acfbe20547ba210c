/*
 * Finds the Autodesk.Windows ribbon item matching a Revit UI ribbon item by searching the live
 * ribbon for an item whose automation name equals the Revit item's name.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using UIFramework;

namespace Altavan.RevitXT.Library.Interfaces
{
    /// <summary>
    /// SearchItemUIRevitItemConverter
    /// </summary>
    public class SearchItemUIRevitItemConverter : IUIRevitItemConverter
    {
        /// <summary>
        /// GetRibbonItem
        /// </summary>
        /// <param name="item">The <see cref="Autodesk.Revit.UI.RibbonItem"/></param>
        /// <returns>
        /// The <see cref="Autodesk.Windows.RibbonItem"/>.
        /// </returns>
        public Autodesk.Windows.RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item)
        {
            foreach (Autodesk.Windows.RibbonTab t in RevitRibbonControl.RibbonControl.Tabs)
            {
                foreach (Autodesk.Windows.RibbonPanel p in t.Panels)
                {
                    // Only items directly in each panel's source are checked, in tab, panel and
                    // item order; the first name match wins, and null is returned when none
                    // matches.
                    foreach (Autodesk.Windows.RibbonItem i in p.Source.Items)
                    {
                        if (i.AutomationName == item.Name)
                        {
                            return i;
                        }
                    }
                }
            }

            return null;
        }
    }
}
