/*
 * A 4×4 float matrix for rotating chart points: AzimuthElevation builds the view rotation and
 * VectorMultiply applies it to a homogeneous point.
 */
using System;

namespace OBDATEC.Draw
{
    /// <summary>
    /// 4x4 齐次变换矩阵(3D视图旋转)
    /// </summary>
    public class Matrix3
    {
        public float[,] M = new float[4, 4];

        public Matrix3()
        {
            for (int i = 0; i < 4; i++)
            {
                M[i, i] = 1;
            }
        }

        /// <summary>
        /// 先绕z轴转方位角，再绕x轴转仰角(单位：度)。结果第0行为屏幕水平方向，第1行为屏幕竖直向上，
        /// 第2行为朝向观察者的深度。
        /// </summary>
        public static Matrix3 AzimuthElevation(float elevation, float azimuth)
        {
            // Only the top-left 3×3 block is set; the fourth row and column stay identity from the
            // constructor, so w passes through unchanged.
            Matrix3 result = new Matrix3();
            double rad = Math.PI / 180.0;
            float sne = (float)Math.Sin(elevation * rad);
            float cne = (float)Math.Cos(elevation * rad);
            float sna = (float)Math.Sin(azimuth * rad);
            float cna = (float)Math.Cos(azimuth * rad);
            result.M[0, 0] = cna;
            result.M[0, 1] = sna;
            result.M[0, 2] = 0;
            result.M[1, 0] = -sne * sna;
            result.M[1, 1] = sne * cna;
            result.M[1, 2] = cne;
            result.M[2, 0] = cne * sna;
            result.M[2, 1] = -cne * cna;
            // Example elevation 90: row 1 becomes (-sin a, cos a, 0) and row 2 becomes (0, 0, 1),
            // a view straight down the z axis.
            result.M[2, 2] = sne;
            return result;
        }

        /// <summary>
        /// 矩阵乘以列向量 {x, y, z, w}
        /// </summary>
        public float[] VectorMultiply(float[] vector)
        {
            float[] result = new float[4];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    result[i] += M[i, j] * vector[j];
                }
            }
            return result;
        }
    }
}
