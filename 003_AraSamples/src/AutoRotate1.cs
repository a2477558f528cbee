/*
 * Rocks the object's world rotation about the flagged axes, with the angle swinging between minus
 * and plus speed degrees on a sine of time.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoRotate1 : MonoBehaviour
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
        var time = (speed * Mathf.Sin(Time.time + 100)) % 360;
        transform.rotation = Quaternion.Euler(X ? time : 0, Y ? time : 0, Z ? time : 0);
    }
}
