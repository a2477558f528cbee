/*
 * Rotation helpers that replace one Euler angle of a quaternion, or mirror a camera horizontally
 * by negating the x scale of its projection matrix, logging the matrix before and after.
 */
using UnityEngine;

public static class QuaternionTool
{
    public static Quaternion SetZ(this Quaternion q, float z)
    {
        return Quaternion.Euler(VectorTool.SetZ(q.eulerAngles, z));
    }

    public static Quaternion SetY(this Quaternion q, float y)
    {
        return Quaternion.Euler(VectorTool.SetY(q.eulerAngles, y));
    }

    public static void MirrorFlipCamera(Camera camera)
    {
        Matrix4x4 mirror = camera.projectionMatrix;
        Debug.Log(mirror);
        mirror *= Matrix4x4.Scale(new Vector3(-1f, 1, 1));
        Debug.Log(mirror);
        camera.projectionMatrix = mirror;
    }
}
