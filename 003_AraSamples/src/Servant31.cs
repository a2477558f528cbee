/*
 * On start, places the servant 10 units high above its owner. It then flies it in a straight line
 * at 15 units per second toward the point where it was spawned, clearing servant.roles and
 * servant.objects after the first tick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Servant31 : MonoBehaviour
{
    public SkillServant servant;
    private float speed = 15;
    // Use this for initialization
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {
        Vector3 start = servant.transform.position;
        Vector3 end = VectorTool.SetY(servant.owner.transform.position, 10);
        // end and start are passed in that order, so the task's start is the point above the owner
        // and its end is the spawn position.
        MonoBehaviourTool.StartCzfTask(this, MyTask(end, start));
    }

    IEnumerator MyTask(Vector3 start, Vector3 end)
    {
        transform.position = start;
        Vector3 ver = (end - start).normalized;
        float angle = VectorTool.GetAngle(Vector3.right, ver);
        transform.rotation = Quaternion.Euler(0, 0, -angle);

        yield return CzfFixedUpdateManager.wait;

        servant.roles.Clear();
        servant.objects.Clear();
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            transform.Translate(ver * CzfFixedUpdateManager.deltaTime * speed, Space.World);
        }
    }
}
