using System;

namespace melrorio
{
    /// <summary>
    /// A 4x4 transformation matrix that maps row vectors: Values[0], Values[1] and Values[2]
    /// hold the images of the X, Y and Z axes, Values[3] the translation, so a point p goes to
    /// (p.X, p.Y, p.Z, 1) * Values. Read column by column, the 16 values are the same
    /// transformation as a row-by-row matrix for column vectors (the AutoCAD layout).
    /// </summary>
    public class xx_GeMatrix3d
    {
        private readonly double[][] m_values;

        public xx_GeMatrix3d()
        {
            m_values = new double[4][];
            for (int i = 0; i < 4; i++)
            {
                m_values[i] = new double[4];
                m_values[i][i] = 1.0;
            }
        }

        public double[][] Values { get { return m_values; } }

        /// <summary>
        /// The rotation by angle (radians, counter-clockwise seen from the axis tip) about the
        /// axis through the center.
        /// </summary>
        public static xx_GeMatrix3d Rotation(double angle, xx_GeVector3d axis, xx_GePoint3d center)
        {
            double length = axis.Length;
            double x = axis.X / length, y = axis.Y / length, z = axis.Z / length;
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;

            // Column-vector rotation r[row, col] (Rodrigues).
            double[,] r = new double[3, 3]
            {
                { t * x * x + c,     t * x * y - s * z, t * x * z + s * y },
                { t * x * y + s * z, t * y * y + c,     t * y * z - s * x },
                { t * x * z - s * y, t * y * z + s * x, t * z * z + c     }
            };

            xx_GeMatrix3d mat = new xx_GeMatrix3d();
            double[] p = new double[] { center.X, center.Y, center.Z };
            for (int i = 0; i < 3; i++)
            {
                double moved = p[i];
                for (int j = 0; j < 3; j++)
                {
                    // Row j holds the image of axis j, i.e. column j of r.
                    mat.m_values[j][i] = r[i, j];
                    moved -= r[i, j] * p[j];
                }
                mat.m_values[3][i] = moved;
            }
            return mat;
        }

        /// <summary>
        /// Makes this the matrix that takes the world axes to the given axes at the origin.
        /// </summary>
        public xx_GeMatrix3d SetCoordSystem(xx_GePoint3d origin, xx_GeVector3d xAxis, xx_GeVector3d yAxis, xx_GeVector3d zAxis)
        {
            SetRow(0, xAxis.X, xAxis.Y, xAxis.Z, 0);
            SetRow(1, yAxis.X, yAxis.Y, yAxis.Z, 0);
            SetRow(2, zAxis.X, zAxis.Y, zAxis.Z, 0);
            SetRow(3, origin.X, origin.Y, origin.Z, 1);
            return this;
        }

        private void SetRow(int row, double a, double b, double c, double d)
        {
            m_values[row][0] = a;
            m_values[row][1] = b;
            m_values[row][2] = c;
            m_values[row][3] = d;
        }
    }
}
