/*
 * On each start, moves the servant upward along its own local y axis on every fixed tick, in a
 * loop with no exit.
 */
using System.Collections;
using UnityEngine;

public class UpMove : MonoBehaviour
{
    private SkillServant servant;

    private Vector3 speed;
    
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= MyStart;
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {
        speed = new Vector3(0, 6, 0);
        MonoBehaviourTool.StartCzfTask(servant, MyMove());
    }

    IEnumerator MyMove()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            
            // Example: speed (0,6,0) with a deltaTime of 0.02 moves the servant 0.12 units per
            // tick.
            servant.transform.Translate(speed * CzfFixedUpdateManager.deltaTime);

        }
    }
}
