/*
 * Points this object's right axis from tarA toward tarB in the XY plane, places it at tarA, and
 * optionally scales it to their distance; Update repeats this each frame while followTar is set
 * and both targets exist.
 */
using UnityEngine;

public class StickyEffect : MonoBehaviour
{
    public bool followTar;
    public bool useZoom;
    
    public Transform tarA;
    public Transform tarB;

    public void Init(Transform from, Transform target, bool useZoom = false, bool follow = false)
    {
        tarA = from;
        tarB = target;
        followTar = follow;
        this.useZoom = useZoom;

        SetPos();
    }
  
    void Update()
    {
        if (followTar && tarA != null && tarB != null)
        {
            SetPos();
        }
    }

    public void MyDestory()
    {
        
    }

    void SetPos()
    {
        Vector3 targetPos = tarB.position;
        Vector3 ownPos = tarA.position;
        Vector3 dir = targetPos - ownPos;

        // The distance is taken before z is dropped. Example: tarA at (0,0,0) and tarB at (3,4,0)
        // give a scale of 5 in x and y.
        float dis = dir.magnitude;
        dir.z = 0;
        dir = dir.normalized;

        transform.right = dir;

        if (useZoom)
        {
            transform.localScale = (Vector2.one * dis);
        }
        
        transform.position = ownPos;
    }
}
