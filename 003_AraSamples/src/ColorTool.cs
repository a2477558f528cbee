/*
 * Color is a struct, so each method returns a copy with one channel replaced and leaves the
 * original unchanged, for example red.SetA(0.5f).
 */
using UnityEngine;

public static class ColorTool
{
    public static Color SetR(this Color v, float r)
    {
        return new Color(r, v.g, v.b, v.a);
    }

    public static Color SetG(this Color v, float g)
    {
        return new Color(v.r, g, v.b, v.a);
    }

    public static Color SetB(this Color v, float b)
    {
        return new Color(v.r, v.g, b, v.a);
    }

    public static Color SetA(this Color v, float a)
    {
        return new Color(v.r, v.g, v.b, a);
    }
}
