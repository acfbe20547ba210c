// Stand-in for AutoCAD's boundary representation (Autodesk.AutoCAD.BoundaryRepresentation), not
// the real AutoCAD: 008's preview geometry imports the namespace but calls nothing of it, so
// the class has no members; the solid modeler's faces and edges are not rebuilt.
namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    /// <summary>The faces, edges and vertices of a solid.</summary>
    public class Brep { }
}
