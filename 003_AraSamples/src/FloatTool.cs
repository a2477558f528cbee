/*
 * Float helpers. Between accepts bounds in either order and includes them, so 5 lies between 10
 * and 0. ToInt rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
 */
using UnityEngine;

public static class FloatTool
{
    public static float Clamp(this float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }

    public static float Clamp01(this float value)
    {
        return Mathf.Clamp01(value);
    }

    public static bool Between(this float value,float min, float max)
    {
        if (min>max)
        {
            float temp = min;
            min = max;
            max = temp;
        }

        return value <= max && value >= min;
    }

    public static int ToInt(this float val)
    {
        // Values outside the int range throw OverflowException.
        return System.Convert.ToInt32(val);
    }
}
