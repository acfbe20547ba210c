namespace Altavan.RevitXT.Library.Interfaces
{
    /// <summary>
    /// Finds the host ribbon's own item behind a Revit API ribbon item.
    /// </summary>
    public interface IUIRevitItemConverter
    {
        Autodesk.Windows.RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item);
    }
}
