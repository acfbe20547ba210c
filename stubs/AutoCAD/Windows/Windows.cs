// Stand-in for AutoCAD's user interface namespace (Autodesk.AutoCAD.Windows), not the real AutoCAD.
namespace Autodesk.AutoCAD.Windows
{
    /// <summary>A window of the host program; shows nothing here.</summary>
    public class Window { }
}
