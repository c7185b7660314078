/*
 * A serializable pair of doubles with value equality, so two instances with the same components
 * compare equal and hash alike, which is what a dictionary key needs.
 */
using System;

// A double-precision 2-D vector: savedatascript keys its item chunks (x, z of the global position) by it.
[Serializable]
public struct Vector2d : IEquatable<Vector2d>
{
    public double x;
    public double y;

    public Vector2d(double _x, double _y)
    {
        x = _x;
        y = _y;
    }

    public static bool operator ==(Vector2d _a, Vector2d _b)
    {
        return _a.x == _b.x && _a.y == _b.y;
    }

    public static bool operator !=(Vector2d _a, Vector2d _b)
    {
        return !(_a == _b);
    }

    /// <summary>
    /// double.Equals treats NaN as equal to NaN, unlike the == operator above; the hash below
    /// follows Equals.
    /// </summary>
    public bool Equals(Vector2d _other)
    {
        return x.Equals(_other.x) && y.Equals(_other.y);
    }

    public override bool Equals(object _other)
    {
        return _other is Vector2d && Equals((Vector2d)_other);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(x, y);
    }

    /// <summary>
    /// Two decimals in the invariant culture, so the separator is always a dot, e.g. (1.50, -2.00).
    /// </summary>
    public override string ToString()
    {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }
}
