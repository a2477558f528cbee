using UnityEngine;
using System.Collections;

public class AttackPosWithAim : MonoBehaviour
{
    SkillServant servant;
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
    }

    void ServentStart(SkillCreated sc)
    {
        servant.owner.OnAim -= AttackAction;
        servant.owner.OnAim += AttackAction;
        MonoBehaviourTool.StartCzfTask(this, Task());
    }

    void AttackAction(Vector2 t)
    {
        servant.attackPos.position = t;
    }

    IEnumerator Task()
    {
        yield return CzfFixedUpdateManager.wait;
        AttackAction(servant.owner.lastTarget);
    }

}
