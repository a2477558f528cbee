/*
 * Moves the servant along X at 4 units per second, to the right for a left team and to the left
 * otherwise, on every fixed tick after start.
 */
using UnityEngine;
using System.Collections;

public class LineMove : MonoBehaviour
{
    private SkillServant servant;
    private Vector3 speed;

    private void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= MyStart;
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {
        if (servant.GetTeam().left)
        {
            speed = new Vector3(4, 0, 0);
        }
        else
        {
            speed = new Vector3(-4, 0, 0);
        }

        // The task is started on the servant component and loops with no exit condition.
        MonoBehaviourTool.StartCzfTask(servant, MyMove());
    }

    IEnumerator MyMove()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // Example: a 0.02 s tick moves 0.08 units.
            var addVec = speed*CzfFixedUpdateManager.deltaTime;
            var pos = servant.transform.position + addVec;
            servant.transform.position = pos;
        }
    }


}
