/*
 * Double-precision counterparts of the Unity Mathf helpers used here: thin wrappers over
 * System.Math, plus a Max, Lerp and InverseLerp that clamp like Mathf, so code working in global
 * coordinates need not drop to float.
 */
using System;

// Mathf in double precision, for terrain heights and global positions.
public static class Mathd
{
    public const double PI = Math.PI;
    public const double Deg2Rad = Math.PI / 180d;

    public static double Sin(double _f)
    {
        return Math.Sin(_f);
    }

    public static double Cos(double _f)
    {
        return Math.Cos(_f);
    }

    public static double Sqrt(double _f)
    {
        return Math.Sqrt(_f);
    }

    // Like Mathf.Round: halves go to the even number.
    public static double Round(double _f)
    {
        return Math.Round(_f);
    }

    public static double Max(double _a, double _b)
    {
        // If _a is NaN the comparison is false, so _b is returned.
        return _a > _b ? _a : _b;
    }

    /// <summary>
    /// _t is clamped to [0, 1] first, so Lerp(2, 4, 1.5) gives 4, not 5.
    /// </summary>
    public static double Lerp(double _a, double _b, double _t)
    {
        if (_t < 0d)
        {
            _t = 0d;
        }
        else if (_t > 1d)
        {
            _t = 1d;
        }
        return _a + (_b - _a) * _t;
    }

    /// <summary>
    /// Gives where _value lies between _a and _b as a fraction clamped to [0, 1]: (10, 20, 15)
    /// gives 0.5 and (10, 20, 25) gives 1. Equal ends give 0 instead of dividing by zero.
    /// </summary>
    public static double InverseLerp(double _a, double _b, double _value)
    {
        if (_a != _b)
        {
            double t = (_value - _a) / (_b - _a);
            if (t < 0d)
            {
                return 0d;
            }
            if (t > 1d)
            {
                return 1d;
            }
            return t;
        }
        return 0d;
    }
}
