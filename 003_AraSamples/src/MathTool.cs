/*
 * Finds the launch velocities that carry a projectile of fixed speed from one point to another
 * under gravity, by solving a quadratic in flight time squared with QuadraticEquation.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MathTool
{
    public static float[] QuadraticEquation(float a, float b, float c)
    {
        float d = b* b - 4 * a * c;
        if (d < 0)
        {
            return null;
        }
        d = Mathf.Sqrt(d);
        // Roots come back lower first when a is positive; null means no real root, and a must not
        // be zero.
        float[] v = new float[2] { (-b - d) / (2 * a), (-b + d) / (2 * a) };
        return v;
    }

    public static List<Vector2> ParabolicInitialVelocity(Vector2 pos0, Vector2 pos1, float g, float v)
    {
        if (g > 0)
        {
            g = -g;
        }
        // With dx, dy the offsets and T = t², the quadratic is (g²/4)T² − (dy·g + v²)T + dx² + dy²
        // = 0; e.g. (0,0) to (10,0) with g 10 and v 10 gives the single root T = 2 and velocity
        // about (7.07, 7.07).
        float a = g * g / 4;
        float b = -((pos1.y - pos0.y) * g + v * v);
        float c = Mathf.Pow(pos1.y - pos0.y, 2) + Mathf.Pow(pos1.x - pos0.x, 2);
        float[] arr = QuadraticEquation(a, b, c);
        if (arr == null)
        {
            return null;
        }
        List<Vector2> result = new List<Vector2>();
        foreach (var t2 in arr)
        {
            // Each positive root is one arc, so the list may hold a flat and a high shot, only
            // one, or none.
            if (t2 > 0)
            {
                float t = Mathf.Sqrt(t2);
                float vx = (pos1.x - pos0.x) / t;
                float vy = ((pos1.y - pos0.y) - g * t * t / 2) / t;
                result.Add(new Vector2(vx, vy));
            }
        }
        return result;
    }
}
