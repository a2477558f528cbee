/*
 * Every fixed tick, copies other's world position and rotation. It flips its own local X scale
 * whenever its world X scale sign differs from other's, so it mirrors along with the target.
 */
using UnityEngine;
using System.Collections;
public class PositionWithOther:MonoBehaviour
{
    public Transform other;
	void Start () {
        CzfFixedUpdateManager.current.StartTask(MyFixedTask(), this, null, null);
	}

    IEnumerator MyFixedTask()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            MyFixedUpdate();
        }
    }

    void MyFixedUpdate()
    {
        transform.position = other.position;
        transform.rotation = other.rotation;
        // A zero X scale on either side counts as no mismatch and leaves the scale unchanged.
        if (other.lossyScale.x > 0 && transform.lossyScale.x < 0 || other.lossyScale.x < 0 && transform.lossyScale.x > 0)
        {
            transform.localScale = VectorTool.SetX(transform.localScale, -transform.localScale.x);
        }
    }
}
