/*
 * Vector helpers: signed angles, single-component replacement, rotation, mapping world points to
 * UI coordinates, and a 2D overlap test on bounds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 向量的扩展方法
/// </summary>
public static class VectorTool
{

    public static float GetAngle(this Vector3 v1)
    {
        return v1.GetAngle(Vector2.right);
    }

    /// <summary>
    /// The Vector3 overloads drop z and measure in the xy plane.
    /// </summary>
    public static float GetAngle(this Vector3 v1, Vector3 v2)
    {
        return ((Vector2)v1).GetAngle((Vector2)v2);
    }
    public static float GetAngle(this Vector2 v1, Vector2 v2)
    {
        v1.Normalize();
        v2.Normalize();
        float angle = Mathf.Acos(Vector2.Dot(v1, v2)) * 180 / Mathf.PI;
        // The sign makes the result counterclockwise-positive from v2 to v1, in −180 to 180; e.g.
        // v1 up against right gives 90 and down gives −90.
        if (Vector3.Cross(v1, v2).z > 0)
        {
            return -angle;
        }
        else
        {
            return angle;
        }
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector3 SetY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static Vector3 SetX(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }
    public static Vector2 SetX(this Vector2 v, float x)
    {
        return new Vector2(x, v.y);
    }
    public static Vector2 SetY(this Vector2 v, float y)
    {
        return new Vector2(v.x, y);
    }

    public static Vector3 Rotate(this Vector3 v1, float angle, Vector3 axis)
    {
        return Quaternion.AngleAxis(angle, axis) * v1;
    }

    public static Vector2 Rotate(this Vector2 v1, float angle, Vector3 axis)
    {
        // The vector is widened with z 0 and the rotated z is dropped, so only rotations about z
        // keep its length.
        return (Vector2)(Quaternion.AngleAxis(angle, axis) * v1);
    }

    public static Vector3 WorldToUI(Camera camera, CanvasScaler scaler, Vector3 pos)
    {
        float width = scaler.referenceResolution.x;
        float height = scaler.referenceResolution.y;
        Vector3 wordViewportPos = camera.WorldToViewportPoint(pos);
        // Viewport coordinates are scaled to the reference resolution and centred; e.g. viewport
        // (0.75, 0.5) at 1920×1080 gives (480, 0).
        Vector3 result = new Vector3(wordViewportPos.x * width - width * 0.5f, wordViewportPos.y * height - height * 0.5f, 0);
        return result;
    }
    /// <summary>
    /// 矩阵变换
    /// </summary>
    public static Vector2 RotationMatrix(Vector2 v, float angle)
    {
        float vx = v.x;
        float vy = v.y;
        float si = Mathf.Sin(Mathf.PI * angle / 180);
        float co = Mathf.Cos(Mathf.PI * angle / 180);
        // This turns the vector clockwise by angle degrees; e.g. (1, 0) at 90 gives about (0, −1).
        float x = vx * co + vy * si;
        float y = vx * -si + vy * co;
        return new Vector2(x, y);
    }

    /// <summary>
    /// 拓展Bounds的方法，判断两个立方体是否有相交部分
    /// </summary>
    public static bool Intersects2D(this Bounds bounds1, Bounds bounds2, float scale = 1)
    {
        // bounds1 is a copy, so scaling its size about its centre leaves the caller's value
        // unchanged.
        bounds1.size *= scale;
        //第一个立方体的最小顶点坐标
        Vector3 v1Min = bounds1.min;
        //第二个立方体的最小顶点坐标
        Vector3 v2Min = bounds2.min;
        Vector3 v1Max = bounds1.max;
        Vector3 v2Max = bounds2.max;

        //判断两个立方体，每条边是否有交集
        //左右
        if (v1Min.x > v2Max.x)
        {
            return false;
        }
        if (v1Max.x < v2Min.x)
        {
            return false;
        }
        //上下
        if (v1Min.y > v2Max.y)
        {
            return false;
        }
        if (v1Max.y < v2Min.y)
        {
            return false;
        }

        // z is ignored, and touching edges count as intersecting.
        return true;
    }
}
