/*
 * Bobs the object up and down around the local height it had at Start, at most 0.1 units either
 * way, on the physics tick.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoUpDown : MonoBehaviour
{
    private float y;
    private float len = 0.1f;
    public float speed = 2;

    void Start()
    {
        y = transform.localPosition.y;
    }

    void FixedUpdate()
    {
        var height = Mathf.Sin(Time.fixedTime * speed) * len;
        transform.localPosition = transform.localPosition.SetY(y + height);
    }
}
