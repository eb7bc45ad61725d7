using System;

/// <summary>
/// Integer position or step on the map grid: x is the cell's I and y its J. A value type, so
/// copies are independent and two vectors are equal when both coordinates are.
/// </summary>
[Serializable]
public struct Vector2I
{
    public int x;
    public int y;

    public Vector2I(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2I operator +(Vector2I a, Vector2I b)
    {
        return new Vector2I(a.x + b.x, a.y + b.y);
    }

    public static Vector2I operator -(Vector2I a, Vector2I b)
    {
        return new Vector2I(a.x - b.x, a.y - b.y);
    }

    /// <summary>
    /// The opposite step: (1, 0) gives (-1, 0).
    /// </summary>
    public static Vector2I operator -(Vector2I a)
    {
        return new Vector2I(-a.x, -a.y);
    }

    /// <summary>
    /// Repeats a step: (0, 1) * 3 gives (0, 3).
    /// </summary>
    public static Vector2I operator *(Vector2I a, int d)
    {
        return new Vector2I(a.x * d, a.y * d);
    }

    public static bool operator ==(Vector2I a, Vector2I b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Vector2I a, Vector2I b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Vector2I && this == (Vector2I)obj;
    }

    public override int GetHashCode()
    {
        return x * 397 ^ y;
    }

    /// <summary>
    /// Turns the vector into a unit grid step in place: each axis becomes its sign, so (3, -3)
    /// becomes (1, -1), (0, 5) becomes (0, 1) and (0, 0) stays (0, 0). Only a vector along an
    /// axis or a diagonal keeps its direction.
    /// </summary>
    public void Normalize()
    {
        x = Math.Sign(x);
        y = Math.Sign(y);
    }

    /// <summary>
    /// Square of the straight-line distance, in cells: from (0, 0) to (3, 4) gives 25.
    /// </summary>
    public int DistanceSquare(Vector2I other)
    {
        int dx = other.x - x;
        int dy = other.y - y;
        return dx * dx + dy * dy;
    }
}
