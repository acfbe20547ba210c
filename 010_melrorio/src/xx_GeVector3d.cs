using System;

namespace melrorio
{
    /// <summary>
    /// A 3D vector.
    /// </summary>
    public struct xx_GeVector3d
    {
        public static readonly xx_GeVector3d kYAxis = new xx_GeVector3d(0, 1, 0);
        public static readonly xx_GeVector3d kZAxis = new xx_GeVector3d(0, 0, 1);

        public xx_GeVector3d(double x, double y, double z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }

        public double DotProduct(xx_GeVector3d v)
        {
            return X * v.X + Y * v.Y + Z * v.Z;
        }

        public xx_GeVector3d CrossProduct(xx_GeVector3d v)
        {
            return new xx_GeVector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        }

        /// <summary>
        /// True when both vectors lie on one line, pointing the same way or opposite.
        /// </summary>
        public bool IsParallelTo(xx_GeVector3d v)
        {
            double lengths = Length * v.Length;
            return lengths > 0 && CrossProduct(v).Length <= 1e-10 * lengths;
        }

        /// <summary>
        /// The angle from this vector to v, counter-clockwise seen from the tip of the reference
        /// vector looking back, in [0, 2pi): from X to Y about Z is pi/2.
        /// </summary>
        public double AngleTo(xx_GeVector3d v, xx_GeVector3d referenceVector)
        {
            xx_GeVector3d cross = CrossProduct(v);
            double angle = Math.Atan2(cross.Length, DotProduct(v));
            if (cross.DotProduct(referenceVector) < 0)
            {
                angle = 2 * Math.PI - angle;
            }
            return angle;
        }
    }
}
