/*
 * Mirrors servant events onto a Unity Animator: harm sets the hurt trigger and attack sets the
 * attack trigger. A fixed-step task halts the Animator while the servant is frozen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServantAnimator : MonoBehaviour
{
    Animator animator;
    SkillServant servant;
    void Start()
    {
        animator = GetComponent<Animator>();
        // The servant is found on this object or a parent, so this component can sit on a child.
        servant = GetComponentInParent<SkillServant>();
        servant.OnHarm += (harm, obj) =>
        {
            animator.SetTrigger("hurt");
        };
        servant.OnAttack += (pos) =>
        {
            animator.SetTrigger("attack");
        };

        CzfFixedUpdateManager.current.StartTask(MyFixedTask(), this);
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

        if (animator != null)
        {
            if (servant.status.IsFrozen())
            {
                // Speed is forced back to 1 on every unfrozen tick, overriding any other speed set
                // on this Animator.
                animator.speed = 0;
            }
            else
            {
                animator.speed = 1;
            }

        }
    }
}
