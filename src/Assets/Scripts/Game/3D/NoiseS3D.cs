using System;

// Seeded 3-D simplex noise in double precision (Gustavson's formulation).
// mapSettingScript sets the seed from the map seed; terrainGenSettings samples it to shape the land,
// so the same seed gives the same world. Noise returns a value in [-1, 1].
public static class NoiseS3D
{
    private static int _seed;

    // 256 shuffled indices twice over, so lookups need no wrapping; replaced whole when the seed changes,
    // because terrain tiles can be generated on worker threads.
    private static int[] perm;

    private static readonly int[] grad3 =
    {
        1, 1, 0, -1, 1, 0, 1, -1, 0, -1, -1, 0,
        1, 0, 1, -1, 0, 1, 1, 0, -1, -1, 0, -1,
        0, 1, 1, 0, -1, 1, 0, 1, -1, 0, -1, -1
    };

    private const double F3 = 1d / 3d;
    private const double G3 = 1d / 6d;

    static NoiseS3D()
    {
        perm = Permutation(0);
    }

    public static int seed
    {
        get { return _seed; }
        set
        {
            _seed = value;
            perm = Permutation(value);
        }
    }

    private static int[] Permutation(int _seed)
    {
        int[] p = new int[256];
        for (int i = 0; i < 256; i++)
        {
            p[i] = i;
        }
        System.Random rnd = new System.Random(_seed);
        for (int i = 255; i > 0; i--)
        {
            int j = rnd.Next(i + 1);
            int t = p[i];
            p[i] = p[j];
            p[j] = t;
        }
        int[] result = new int[512];
        for (int i = 0; i < 512; i++)
        {
            result[i] = p[i & 255];
        }
        return result;
    }

    private static long FastFloor(double _x)
    {
        return (long)Math.Floor(_x);
    }

    private static double Corner(int[] _perm, int _i, int _j, int _k, double _x, double _y, double _z)
    {
        double t = 0.6d - _x * _x - _y * _y - _z * _z;
        if (t < 0d)
        {
            return 0d;
        }
        int g = (_perm[_i + _perm[_j + _perm[_k]]] % 12) * 3;
        t *= t;
        return t * t * (grad3[g] * _x + grad3[g + 1] * _y + grad3[g + 2] * _z);
    }

    public static double Noise(double x, double y, double z)
    {
        int[] p = perm;

        // Skew the input space to find the simplex cell.
        double s = (x + y + z) * F3;
        long i = FastFloor(x + s);
        long j = FastFloor(y + s);
        long k = FastFloor(z + s);
        double t = (i + j + k) * G3;
        double x0 = x - (i - t);
        double y0 = y - (j - t);
        double z0 = z - (k - t);

        // Which of the six tetrahedra of the cube the point is in.
        int i1, j1, k1, i2, j2, k2;
        if (x0 >= y0)
        {
            if (y0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
            else if (x0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 0; k2 = 1; }
            else { i1 = 0; j1 = 0; k1 = 1; i2 = 1; j2 = 0; k2 = 1; }
        }
        else
        {
            if (y0 < z0) { i1 = 0; j1 = 0; k1 = 1; i2 = 0; j2 = 1; k2 = 1; }
            else if (x0 < z0) { i1 = 0; j1 = 1; k1 = 0; i2 = 0; j2 = 1; k2 = 1; }
            else { i1 = 0; j1 = 1; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
        }

        double x1 = x0 - i1 + G3;
        double y1 = y0 - j1 + G3;
        double z1 = z0 - k1 + G3;
        double x2 = x0 - i2 + 2d * G3;
        double y2 = y0 - j2 + 2d * G3;
        double z2 = z0 - k2 + 2d * G3;
        double x3 = x0 - 1d + 3d * G3;
        double y3 = y0 - 1d + 3d * G3;
        double z3 = z0 - 1d + 3d * G3;

        int ii = (int)(i & 255);
        int jj = (int)(j & 255);
        int kk = (int)(k & 255);

        double n = Corner(p, ii, jj, kk, x0, y0, z0)
                 + Corner(p, ii + i1, jj + j1, kk + k1, x1, y1, z1)
                 + Corner(p, ii + i2, jj + j2, kk + k2, x2, y2, z2)
                 + Corner(p, ii + 1, jj + 1, kk + 1, x3, y3, z3);

        // Scaled to about [-1, 1]; clamped so callers can rely on the range.
        n *= 32d;
        if (n > 1d)
        {
            return 1d;
        }
        if (n < -1d)
        {
            return -1d;
        }
        return n;
    }
}
