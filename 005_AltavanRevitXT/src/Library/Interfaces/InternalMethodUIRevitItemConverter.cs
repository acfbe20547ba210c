/*
 * Converts a Revit UI ribbon item to its Autodesk.Windows counterpart by invoking the item's
 * non-public getRibbonItem method through reflection; a result of another type becomes null.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using System.Reflection;

namespace Altavan.RevitXT.Library.Interfaces
{
    public class InternalMethodUIRevitItemConverter
        : IUIRevitItemConverter
    {
        public Autodesk.Windows.RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item)
        {
            return item.GetType().GetMethod(
                "getRibbonItem", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(item, null) as Autodesk.Windows.RibbonItem;
        }
    }
}
