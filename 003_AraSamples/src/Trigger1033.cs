/*
 * Fires when the SkillCreated's OnTrigger reports a collider owned by a SkillServant whose
 * GameObject also has a Stage, sending that Stage's servant. Only target 1 is handled; any other
 * value is logged.
 */
using PrideNor;
using UnityEngine;
public class Trigger1033 : TriggerBase
{
    SkillCreated servant;
    public override void MyStart()
    {
        base.MyStart();
        servant = sa.GetComponentInParent<SkillCreated>();
        if (servant != null)
        {
            servant.OnTrigger += MyTrigger;
        }
        else
        {
            SkillAffixManager skillAffixManager = sa.GetComponentInParent<SkillAffixManager>();
            if (skillAffixManager == null)
            {
                Debug.LogError("Trigger1033 只能挂载在召唤物或箭矢上");
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (servant != null)
        {
            servant.OnTrigger -= MyTrigger;
        }
    }
    void MyTrigger(MyCollider2D collider)
    {
        if(!(collider.owner is SkillServant))
        {
            return;
        }
        SkillServant sss = (SkillServant)(collider.owner);
        // GetComponent looks only on the collider's own GameObject, not its parents. A Stage on a
        // parent object is therefore not found, and the contact is ignored.
        Stage stage = collider.GetComponent<Stage>();
        if (stage== null)
        {
            return;
        }
        switch (target)
        {
            case 1:
                Trigger(new TAEventPara(stage.servant, servant.charge, servant.skillId, servant.owner));
                break;

            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
