// Stand-in for the CAD program's managed API: a 4x4 transformation matrix (row-major; points are
// column vectors, so A.PostMultiplyBy(B) = A * B applies B first).
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Matrix3d
    {
        // Null stands for the zero matrix, the value of new Matrix3d().
        private readonly double[] _arrElements;

        public Matrix3d(double[] data)
        {
            _arrElements = (double[])data.Clone();
        }

        private double this[int iRow, int iColumn]
        {
            get { return _arrElements == null ? 0 : _arrElements[iRow * 4 + iColumn]; }
        }

        /// <summary>
        /// Internal here, while AutoCAD's Matrix3d.Identity is public.
        /// </summary>
        internal static Matrix3d Identity
        {
            get { return new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }); }
        }

        public Vector3d Translation
        {
            get { return new Vector3d(this[0, 3], this[1, 3], this[2, 3]); }
        }

        public static Matrix3d Displacement(Vector3d vector)
        {
            return new Matrix3d(new double[] { 1, 0, 0, vector.X, 0, 1, 0, vector.Y, 0, 0, 1, vector.Z, 0, 0, 0, 1 });
        }

        public static Matrix3d Scaling(double scaleAll, Point3d center)
        {
            double dMove = 1 - scaleAll;
            return new Matrix3d(new double[] {
                scaleAll, 0, 0, center.X * dMove,
                0, scaleAll, 0, center.Y * dMove,
                0, 0, scaleAll, center.Z * dMove,
                0, 0, 0, 1 });
        }

        /// <summary>
        /// Rotation by the angle (radians, counter-clockwise seen from the axis tip) about the axis
        /// through the center (Rodrigues' formula).
        /// </summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d vecAxis = axis.GetNormal();
            double dCos = Math.Cos(angle);
            double dSin = Math.Sin(angle);
            double dT = 1 - dCos;
            double x = vecAxis.X, y = vecAxis.Y, z = vecAxis.Z;
            double[] arrR = {
                dT * x * x + dCos, dT * x * y - dSin * z, dT * x * z + dSin * y,
                dT * x * y + dSin * z, dT * y * y + dCos, dT * y * z - dSin * x,
                dT * x * z - dSin * y, dT * y * z + dSin * x, dT * z * z + dCos };
            // Translation keeps the center fixed: t = c - R c.
            double[] arrT = new double[3];
            for (int i = 0; i < 3; i++)
            {
                arrT[i] = center[i] - (arrR[i * 3] * center.X + arrR[i * 3 + 1] * center.Y + arrR[i * 3 + 2] * center.Z);
            }
            return new Matrix3d(new double[] {
                arrR[0], arrR[1], arrR[2], arrT[0],
                arrR[3], arrR[4], arrR[5], arrT[1],
                arrR[6], arrR[7], arrR[8], arrT[2],
                0, 0, 0, 1 });
        }

        /// <summary>
        /// The matrix that takes the first coordinate system onto the second.
        /// </summary>
        public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
            Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
        {
            Matrix3d objFrom = FromAxes(fromOrigin, fromXAxis, fromYAxis, fromZAxis);
            Matrix3d objTo = FromAxes(toOrigin, toXAxis, toYAxis, toZAxis);
            return objTo * objFrom.Inverse();
        }

        private static Matrix3d FromAxes(Point3d origin, Vector3d xAxis, Vector3d yAxis, Vector3d zAxis)
        {
            return new Matrix3d(new double[] {
                xAxis.X, yAxis.X, zAxis.X, origin.X,
                xAxis.Y, yAxis.Y, zAxis.Y, origin.Y,
                xAxis.Z, yAxis.Z, zAxis.Z, origin.Z,
                0, 0, 0, 1 });
        }

        public Matrix3d PostMultiplyBy(Matrix3d rightSide)
        {
            return this * rightSide;
        }

        /// <summary>
        /// The inverse by Gauss-Jordan elimination; a singular matrix throws.
        /// </summary>
        public Matrix3d Inverse()
        {
            double[,] arrWork = new double[4, 8];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    arrWork[i, j] = this[i, j];
                }
                arrWork[i, i + 4] = 1;
            }
            for (int iColumn = 0; iColumn < 4; iColumn++)
            {
                int iPivot = iColumn;
                for (int i = iColumn + 1; i < 4; i++)
                {
                    if (Math.Abs(arrWork[i, iColumn]) > Math.Abs(arrWork[iPivot, iColumn]))
                    {
                        iPivot = i;
                    }
                }
                if (Math.Abs(arrWork[iPivot, iColumn]) < 1e-300)
                {
                    throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "singular matrix");
                }
                for (int j = 0; j < 8; j++)
                {
                    double dSwap = arrWork[iColumn, j];
                    arrWork[iColumn, j] = arrWork[iPivot, j];
                    arrWork[iPivot, j] = dSwap;
                }
                double dDivisor = arrWork[iColumn, iColumn];
                for (int j = 0; j < 8; j++)
                {
                    arrWork[iColumn, j] /= dDivisor;
                }
                for (int i = 0; i < 4; i++)
                {
                    if (i != iColumn && arrWork[i, iColumn] != 0)
                    {
                        double dFactor = arrWork[i, iColumn];
                        for (int j = 0; j < 8; j++)
                        {
                            arrWork[i, j] -= dFactor * arrWork[iColumn, j];
                        }
                    }
                }
            }
            double[] arrResult = new double[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    arrResult[i * 4 + j] = arrWork[i, j + 4];
                }
            }
            return new Matrix3d(arrResult);
        }

        public double[] ToArray()
        {
            double[] arrResult = new double[16];
            for (int i = 0; i < 16; i++)
            {
                arrResult[i] = this[i / 4, i % 4];
            }
            return arrResult;
        }

        internal Point3d Apply(Point3d point)
        {
            double[] arrP = { point.X, point.Y, point.Z, 1 };
            double[] arrR = new double[4];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    arrR[i] += this[i, j] * arrP[j];
                }
            }
            if (arrR[3] != 0 && arrR[3] != 1)
            {
                return new Point3d(arrR[0] / arrR[3], arrR[1] / arrR[3], arrR[2] / arrR[3]);
            }
            return new Point3d(arrR[0], arrR[1], arrR[2]);
        }

        internal Vector3d Apply(Vector3d vector)
        {
            return new Vector3d(
                this[0, 0] * vector.X + this[0, 1] * vector.Y + this[0, 2] * vector.Z,
                this[1, 0] * vector.X + this[1, 1] * vector.Y + this[1, 2] * vector.Z,
                this[2, 0] * vector.X + this[2, 1] * vector.Y + this[2, 2] * vector.Z);
        }

        /// <summary>
        /// The uniform scale of the matrix (length of its transformed X axis).
        /// </summary>
        internal double ScaleFactor
        {
            get { return Apply(Vector3d.XAxis).Length; }
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] arrResult = new double[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double dSum = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        dSum += a[i, k] * b[k, j];
                    }
                    arrResult[i * 4 + j] = dSum;
                }
            }
            return new Matrix3d(arrResult);
        }
    }
}
