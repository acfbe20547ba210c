using System.Collections.Generic;

namespace melrorio
{
    /// <summary>
    /// A 3D point.
    /// </summary>
    public struct xx_GePoint3d
    {
        public static readonly xx_GePoint3d kOrigin = new xx_GePoint3d();

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public class xx_GePoint3dArray : List<xx_GePoint3d>
    {
    }
}
