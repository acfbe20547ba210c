/*
 * Declares an internal class with no members, aliasing Revit's XYZ as Point.
 */
namespace ClipperLib
{
  using Autodesk.Revit.DB;

  using Point = Autodesk.Revit.DB.XYZ;

  class ClipperUtils
  {
  }
}
