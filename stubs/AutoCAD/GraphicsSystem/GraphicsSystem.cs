// Stand-in for AutoCAD's graphics system (Autodesk.AutoCAD.GraphicsSystem), not the real AutoCAD:
// a renderer that draws nothing itself.
namespace Autodesk.AutoCAD.GraphicsSystem
{
    /// <summary>A view of a drawing; nothing is drawn here.</summary>
    public class View : Runtime.RXObject { }
}
