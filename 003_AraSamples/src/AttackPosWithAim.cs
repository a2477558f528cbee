/*
 * Keeps the servant's attack position on the owner's aim point. Each start rebinds to the current
 * owner's OnAim event. One fixed tick later it applies the owner's lastTarget, so the position is
 * set before any new aim arrives.
 */
using UnityEngine;
using System.Collections;

public class AttackPosWithAim : MonoBehaviour
{
    SkillServant servant;
    System.Action unsubscribeAim;
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
    }

    void ServentStart(SkillCreated sc)
    {
        // Drops the previous start's subscription first, so one servant never listens to two
        // roles.
        if (unsubscribeAim != null) unsubscribeAim();
        var aimOwner = servant.owner;
        aimOwner.OnAim -= AttackAction;
        aimOwner.OnAim += AttackAction;
        // The lambda captures this start's owner, so unsubscribing later still reaches that role
        // even if servant.owner has changed.
        unsubscribeAim = () => aimOwner.OnAim -= AttackAction;
        MonoBehaviourTool.StartCzfTask(this, Task());
    }

    void OnDestroy()
    {
        if (unsubscribeAim != null) unsubscribeAim();
        unsubscribeAim = null;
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
