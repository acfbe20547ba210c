/*
 * Declares delegate types for choosing a pattern from the current one and for drawing object
 * collections.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace melrorio.Acad
{
    public delegate string ChoosePatternCallback(string currentPattern);

    public delegate void DrawEntities(DBObjectCollection objects, Vector3d viewDir, WorldDraw wd, ViewportDraw vpd);
}
