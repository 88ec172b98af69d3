using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hex grid maths for flat-topped cells. An offset point is (row, column), with odd columns
/// shifted half a cell up; an axial point is (q, r), q being the column. Values double per index:
/// index 0 is 2, index 3 is 16.
/// </summary>
public static class HexHelper
{
    private static readonly Vector2[] Directions =
    {
        new Vector2(1, 0), new Vector2(1, -1), new Vector2(0, -1),
        new Vector2(-1, 0), new Vector2(-1, 1), new Vector2(0, 1)
    };

    public static Vector2 offsetToAxial(Vector2 offset)
    {
        int row = Mathf.RoundToInt(offset.x);
        int col = Mathf.RoundToInt(offset.y);
        return new Vector2(col, row - (col - (col & 1)) / 2);
    }

    public static Vector2 axialToOffset(Vector2 axial)
    {
        int q = Mathf.RoundToInt(axial.x);
        int r = Mathf.RoundToInt(axial.y);
        return new Vector2(r + (q - (q & 1)) / 2, q);
    }

    /// <summary>
    /// Neighbouring centres are sqrt(3) * sideLength apart.
    /// </summary>
    public static Vector2 axialToScreen(Vector2 axial, float sideLength)
    {
        return new Vector2(sideLength * 1.5f * axial.x, sideLength * Mathf.Sqrt(3) * (axial.y + axial.x / 2));
    }

    /// <summary>
    /// The axial point of the cell whose centre is nearest to the given point.
    /// </summary>
    public static Vector2 screenToAxial(Vector2 point, float sideLength)
    {
        float q = point.x * 2 / 3 / sideLength;
        float r = (-point.x / 3 + Mathf.Sqrt(3) / 3 * point.y) / sideLength;
        float s = -q - r;

        int rq = Mathf.RoundToInt(q);
        int rr = Mathf.RoundToInt(r);
        int rs = Mathf.RoundToInt(s);
        float dq = System.Math.Abs(rq - q);
        float dr = System.Math.Abs(rr - r);
        float ds = System.Math.Abs(rs - s);

        // The component that rounded furthest is rebuilt from the other two, so q + r + s stays 0.
        if (dq > dr && dq > ds)
            rq = -rr - rs;
        else if (dr > ds)
            rr = -rq - rs;
        return new Vector2(rq, rr);
    }

    public static List<Vector2> getNeighbors(Vector2 axial)
    {
        var neighbours = new List<Vector2>();
        foreach (var direction in Directions)
            neighbours.Add(axial + direction);
        return neighbours;
    }

    public static int IndexToNumber(int index)
    {
        return 2 << index;
    }

    /// <summary>
    /// Inverse of IndexToNumber; numbers below 2 give index 0.
    /// </summary>
    public static int NumberToIndex(int number)
    {
        int index = 0;
        while ((2 << index) < number)
            index++;
        return index;
    }
}
