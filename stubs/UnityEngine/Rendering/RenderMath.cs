// Stand-in helper for Unity's camera math (no Unity counterpart): 4x4 matrices as float[4,4] rows/columns.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The threshold for calling a matrix singular is an absolute value: every pivot below it gives
    /// all zeros, whatever the matrix's scale.
    /// </summary>
    internal static class RenderMath
    {
        internal static float[,] ToArray(Matrix4x4 m) => new float[4, 4] {
            { m.m00, m.m01, m.m02, m.m03 }, { m.m10, m.m11, m.m12, m.m13 },
            { m.m20, m.m21, m.m22, m.m23 }, { m.m30, m.m31, m.m32, m.m33 } };

        internal static Matrix4x4 FromArray(float[,] a)
        {
            var m = new Matrix4x4();
            m.m00 = a[0, 0]; m.m01 = a[0, 1]; m.m02 = a[0, 2]; m.m03 = a[0, 3];
            m.m10 = a[1, 0]; m.m11 = a[1, 1]; m.m12 = a[1, 2]; m.m13 = a[1, 3];
            m.m20 = a[2, 0]; m.m21 = a[2, 1]; m.m22 = a[2, 2]; m.m23 = a[2, 3];
            m.m30 = a[3, 0]; m.m31 = a[3, 1]; m.m32 = a[3, 2]; m.m33 = a[3, 3];
            return m;
        }

        // Gauss-Jordan inverse; a singular matrix gives all zeros, as Unity does.
        internal static float[,] Inverse(float[,] src)
        {
            var a = (float[,])src.Clone();
            var inv = new float[4, 4];
            for (int i = 0; i < 4; i++) inv[i, i] = 1f;
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                if (Math.Abs(a[p, c]) < 1e-12f) return new float[4, 4];
                if (p != c)
                    for (int k = 0; k < 4; k++)
                    {
                        (a[p, k], a[c, k]) = (a[c, k], a[p, k]);
                        (inv[p, k], inv[c, k]) = (inv[c, k], inv[p, k]);
                    }
                float d = a[c, c];
                for (int k = 0; k < 4; k++) { a[c, k] /= d; inv[c, k] /= d; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    float f = a[r, c];
                    if (f == 0f) continue;
                    for (int k = 0; k < 4; k++) { a[r, k] -= f * a[c, k]; inv[r, k] -= f * inv[c, k]; }
                }
            }
            return inv;
        }

        internal static float[] Mul(float[,] m, float[] v)
        {
            var r = new float[4];
            for (int i = 0; i < 4; i++) r[i] = m[i, 0] * v[0] + m[i, 1] * v[1] + m[i, 2] * v[2] + m[i, 3] * v[3];
            return r;
        }
    }
}
