/*
 * Spins the object about the flagged local axes at speed degrees per second, even in edit mode,
 * recomputing the angle before each render.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoRotate : MonoBehaviour
{
    public bool X;
    public bool Z;
    public bool Y = true;
    public float speed = 1;

    void Start()
    {
    }

    void OnRenderObject()
    {
        var time = (Time.time * speed) % 360;
        transform.localRotation = Quaternion.Euler(X ? time : 0, Y ? time : 0, Z ? time : 0);
    }
}
