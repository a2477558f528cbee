/*
 * Each time the servant starts, grows obj from zero to the scale it had in Awake over totalTime
 * seconds. A start that arrives during the growth restarts it from zero, and destroy stops the
 * growth wherever it is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ScaleOnStart : MonoBehaviour
{
    public Transform obj;
    public float totalTime=0.3f;
    SkillServant server;
    CzfCoroutine myTask;
    Vector3 myScale;
    void Awake()
    {
        server = GetComponent<SkillServant>();
        server.OnMyStart -= MyStart;
        server.OnMyStart += MyStart;
        server.OnMyDestroy -= MyDestory;
        server.OnMyDestroy += MyDestory;
        // Captured once, so the target is always the authored scale, not whatever an interrupted
        // growth left behind.
        myScale = obj.localScale;
    }

    void MyStart(SkillCreated sc)
    {
        if (myTask != null)
        {
            MonoBehaviourTool.StopCzfTask(this, myTask);
        }
        myTask = MonoBehaviourTool.StartCzfTask(this, MyTask());
    }

    IEnumerator MyTask()
    {
        float time = 0;
        while (time < totalTime)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            // Vector3.Lerp clamps its factor, so overshooting on the last tick still ends exactly
            // at myScale; for example, totalTime 0.3 with 0.07 s ticks ends at 0.35/0.3.
            obj.localScale = Vector3.Lerp(Vector3.zero, myScale, time / totalTime);
        }
    }

    void MyDestory(SkillCreated sc, RoleController fromRole)
    {
        if (myTask != null)
        {
            MonoBehaviourTool.StopCzfTask(this, myTask);
        }
    }
}
