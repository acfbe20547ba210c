/*
 * Builds axis-aligned bounding boxes for grid lines. A single Grid gets its box from the points of
 * its tessellated curve. A multi-segment grid gets the merged box of every model grid whose name
 * matches its own.
 */
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using System.Linq;

namespace Altavan.RevitXT.Library.Extensions
{
    /// <summary>
    /// GridExtensions
    /// </summary>
    internal static class GridExtensions
    {
        public static BoundingBoxXYZ GetBoundingBox(this Grid grid)
        {
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;
            // The box covers only the points Tessellate returns, so for a curved grid it follows
            // those points rather than the exact curve.
            foreach (XYZ pnt in grid.Curve.Tessellate())
            {
                minX = System.Math.Min(minX, pnt.X);
                minY = System.Math.Min(minY, pnt.Y);
                minZ = System.Math.Min(minZ, pnt.Z);
                maxX = System.Math.Max(maxX, pnt.X);
                maxY = System.Math.Max(maxY, pnt.Y);
                maxZ = System.Math.Max(maxZ, pnt.Z);
            }

            return new BoundingBoxXYZ()
            {
                Min = new XYZ(minX, minY, minZ),
                Max = new XYZ(maxX, maxY, maxZ)
            };
        }
        public static BoundingBoxXYZ GetBoundingBox(this MultiSegmentGrid multiGrid)
        {
            // Stays null when no grid matches, so the caller then gets null.
            BoundingBoxXYZ result = null;
            foreach (Element element in Selection.GetFromModel(multiGrid.Document, BuiltInCategory.OST_Grids).
                Where(g => g.Name.IsEqualTo(multiGrid.Name)).ToList())
            {
                // Matching elements that are not Grid objects are skipped.
                if (element is Grid grid)
                {
                    BoundingBoxXYZ bbGrid = grid.GetBoundingBox();
                    // The first matching grid's box becomes the result object and later grids
                    // widen it in place; boxes spanning x 0..10 and 5..20 merge to x 0..20.
                    if (result == null)
                        result = bbGrid;
                    else
                    {
                        double minX = System.Math.Min(result.Min.X, bbGrid.Min.X);
                        double minY = System.Math.Min(result.Min.Y, bbGrid.Min.Y);
                        double minZ = System.Math.Min(result.Min.Z, bbGrid.Min.Z);
                        double maxX = System.Math.Max(result.Max.X, bbGrid.Max.X);
                        double maxY = System.Math.Max(result.Max.Y, bbGrid.Max.Y);
                        double maxZ = System.Math.Max(result.Max.Z, bbGrid.Max.Z);
                        result.Min = new XYZ(minX, minY, minZ);
                        result.Max = new XYZ(maxX, maxY, maxZ);
                    }
                }
            }

            return result;
        }
    }
}
