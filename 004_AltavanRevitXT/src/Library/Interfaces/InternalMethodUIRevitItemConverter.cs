/*
 * Finds the Autodesk.Windows ribbon item behind a Revit UI ribbon item by calling its non-public
 * getRibbonItem method through reflection.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using System.Reflection;

namespace Altavan.RevitXT.Library.Interfaces
{
    /// <summary>
    /// InternalMethodUIRevitItemConverter
    /// </summary>
    public class InternalMethodUIRevitItemConverter : IUIRevitItemConverter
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
            var method = item.GetType().GetMethod("getRibbonItem", BindingFlags.Instance | BindingFlags.NonPublic);
            // A result of any other type becomes null through the as cast.
            return method.Invoke(item, null) as Autodesk.Windows.RibbonItem;
        }

    }
}
