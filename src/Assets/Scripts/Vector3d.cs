/*
 * A serializable double-precision 3-D vector with the parts of Unity's Vector3 that global
 * positions need: named directions, length, normalization, dot product, distance, lerp and
 * arithmetic. Mixed operators with a float Vector3 widen the float side, so the result keeps
 * double precision. Conversion back to Vector3 must be written as a cast because it narrows to
 * float, and equality compares the components exactly.
 */
using System;
using UnityEngine;

// A double-precision Vector3 for global (far-from-origin) positions: map chunks, save data, sync.
// Unity positions are global positions offset by mainscript.visszarakva (see mainscript.UnityPosFromGlobal).
[Serializable]
public struct Vector3d : IEquatable<Vector3d>
{
    public double x;
    public double y;
    public double z;

    public Vector3d(double _x, double _y, double _z)
    {
        x = _x;
        y = _y;
        z = _z;
    }

    /// <summary>
    /// Widens each float component; the explicit conversion from Vector3 further down does the
    /// same.
    /// </summary>
    public Vector3d(Vector3 _v)
    {
        x = _v.x;
        y = _v.y;
        z = _v.z;
    }

    public static Vector3d zero { get { return new Vector3d(0d, 0d, 0d); } }
    public static Vector3d one { get { return new Vector3d(1d, 1d, 1d); } }
    public static Vector3d up { get { return new Vector3d(0d, 1d, 0d); } }
    public static Vector3d down { get { return new Vector3d(0d, -1d, 0d); } }
    public static Vector3d forward { get { return new Vector3d(0d, 0d, 1d); } }
    public static Vector3d back { get { return new Vector3d(0d, 0d, -1d); } }
    public static Vector3d right { get { return new Vector3d(1d, 0d, 0d); } }
    public static Vector3d left { get { return new Vector3d(-1d, 0d, 0d); } }

    public double magnitude { get { return Math.Sqrt(x * x + y * y + z * z); } }
    public double sqrMagnitude { get { return x * x + y * y + z * z; } }

    /// <summary>
    /// Divides by the length only when it is above 1E-05; shorter vectors, zero included, give zero
    /// rather than huge or NaN components. E.g. (3, 0, 4) has length 5 and gives (0.6, 0, 0.8).
    /// </summary>
    public Vector3d normalized
    {
        get
        {
            double m = magnitude;
            if (m > 1E-05)
            {
                return this / m;
            }
            return zero;
        }
    }

    public static double Dot(Vector3d _a, Vector3d _b)
    {
        return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z;
    }

    public static double Distance(Vector3d _a, Vector3d _b)
    {
        return (_a - _b).magnitude;
    }

    /// <summary>
    /// _t is clamped to [0, 1]; LerpUnclamped extrapolates instead, so _t = 2 from (0, 0, 0) to (1,
    /// 0, 0) gives (2, 0, 0).
    /// </summary>
    public static Vector3d Lerp(Vector3d _a, Vector3d _b, double _t)
    {
        if (_t < 0d)
        {
            _t = 0d;
        }
        else if (_t > 1d)
        {
            _t = 1d;
        }
        return LerpUnclamped(_a, _b, _t);
    }

    public static Vector3d LerpUnclamped(Vector3d _a, Vector3d _b, double _t)
    {
        return new Vector3d(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t, _a.z + (_b.z - _a.z) * _t);
    }

    public static Vector3d operator +(Vector3d _a, Vector3d _b)
    {
        return new Vector3d(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
    }

    public static Vector3d operator -(Vector3d _a, Vector3d _b)
    {
        return new Vector3d(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
    }

    /// <summary>
    /// The float operand is widened before adding, so adding a small Unity offset to a far global
    /// position keeps the global's precision.
    /// </summary>
    public static Vector3d operator +(Vector3d _a, Vector3 _b)
    {
        return new Vector3d(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
    }

    public static Vector3d operator +(Vector3 _a, Vector3d _b)
    {
        return new Vector3d(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
    }

    public static Vector3d operator -(Vector3d _a, Vector3 _b)
    {
        return new Vector3d(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
    }

    public static Vector3d operator -(Vector3 _a, Vector3d _b)
    {
        return new Vector3d(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
    }

    public static Vector3d operator -(Vector3d _a)
    {
        return new Vector3d(-_a.x, -_a.y, -_a.z);
    }

    public static Vector3d operator *(Vector3d _a, double _d)
    {
        return new Vector3d(_a.x * _d, _a.y * _d, _a.z * _d);
    }

    public static Vector3d operator *(double _d, Vector3d _a)
    {
        return new Vector3d(_a.x * _d, _a.y * _d, _a.z * _d);
    }

    /// <summary>
    /// Divides each component; a zero divisor yields infinities or NaN, which is why normalized
    /// checks the length first.
    /// </summary>
    public static Vector3d operator /(Vector3d _a, double _d)
    {
        return new Vector3d(_a.x / _d, _a.y / _d, _a.z / _d);
    }

    /// <summary>
    /// Exact comparison, so values that differ only by rounding are unequal, and NaN components
    /// never match here.
    /// </summary>
    public static bool operator ==(Vector3d _a, Vector3d _b)
    {
        return _a.x == _b.x && _a.y == _b.y && _a.z == _b.z;
    }

    public static bool operator !=(Vector3d _a, Vector3d _b)
    {
        return !(_a == _b);
    }

    /// <summary>
    /// Narrows each component to float, so large coordinates lose precision; being explicit, every
    /// such narrowing needs a visible cast.
    /// </summary>
    public static explicit operator Vector3(Vector3d _v)
    {
        return new Vector3((float)_v.x, (float)_v.y, (float)_v.z);
    }

    public static explicit operator Vector3d(Vector3 _v)
    {
        return new Vector3d(_v.x, _v.y, _v.z);
    }

    // Chunk and tile dictionaries are keyed by Vector3d: exact component equality, hash consistent with it.
    public bool Equals(Vector3d _other)
    {
        // double.Equals makes NaN match NaN here, while the == operator treats them as unequal.
        return x.Equals(_other.x) && y.Equals(_other.y) && z.Equals(_other.z);
    }

    public override bool Equals(object _other)
    {
        return _other is Vector3d && Equals((Vector3d)_other);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(x, y, z);
    }

    public override string ToString()
    {
        // Two decimals in the invariant culture.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }
}
