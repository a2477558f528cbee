/*
 * Keeps the servant's Spine skeleton looping idle; on each attack it plays attack once and then
 * returns to idle.
 */
using UnityEngine;
using Spine.Unity;

public class Servant7100 : MonoBehaviour
{
    SkillServant servant;
    SkeletonAnimation spine;
    // Use this for initialization
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        spine = GetComponentInChildren<SkeletonAnimation>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
    }

    void ServentStart(SkillCreated sc)
    {
        spine.AnimationState.SetAnimation(0, "idle", true);
        servant.OnAttack -= AttackAction;
        servant.OnAttack += AttackAction;
    }

    void AttackAction(Vector3 t)
    {
        spine.AnimationState.SetAnimation(0, "attack", false);
        // A delay of 0 queues idle to begin when the non-looping attack entry finishes.
        spine.AnimationState.AddAnimation(0, "idle", true, 0);
    }
}
