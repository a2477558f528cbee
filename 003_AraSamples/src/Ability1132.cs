/*
 * Lets an arrow target pass through roles and attaches MyTrigger to its OnTrigger event; the
 * handler is removed before it is added, so repeated executions leave a single subscription.
 */
using UnityEngine;

public class Ability1132 : AbilityBase
{

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if(para.target is SkillArrow)
        {
            var skillArrow = (SkillArrow)para.target;
            skillArrow.canPierceRole = true;
            skillArrow.OnTrigger -= MyTrigger;
            skillArrow.OnTrigger += MyTrigger;
        }
        else
        {
            Debug.LogError("目标不是箭!!");
        }
    }

    public void MyTrigger(MyCollider2D collider)
    {
        var owner = collider.owner;
        if(owner is RoleController)
        {
        }
    }
}
