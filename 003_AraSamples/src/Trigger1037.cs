/*
 * Fires once, sending the SkillCreated itself, the first time its OnTrigger reports a collider
 * owned by a SkillServant with a Stage whose servant is on another team. MyStart subscribes and
 * MyStop unsubscribes. The used flag is cleared only in MyStop.
 */
using PrideNor;
using UnityEngine;

public class Trigger1037 : TriggerBase
{
    public SkillCreated skillcreate;
    /// <summary>
    /// One-shot flag. It is reset in MyStop but not in MyStart, so restarting without a stop leaves
    /// the trigger spent.
    /// </summary>
    bool isUsed = false;
    public override void MyStart()
    {
        base.MyStart();
        skillcreate = sa.GetComponentInParent<SkillCreated>();
        if (skillcreate != null)
        {
            // Removing before adding keeps one subscription across repeated MyStart calls.
            skillcreate.OnTrigger -= MyTrigger;
            skillcreate.OnTrigger += MyTrigger;
        }
        else
        {
            SkillAffixManager skillAffixManager = sa.GetComponentInParent<SkillAffixManager>();
            if (skillAffixManager == null)
            {
                Debug.LogError("只能挂载在单位上1:" + sa.GetComponentInParent<SkillCreated>());
                Debug.LogError("只能挂载在单位上:" + TrasformTool.GetPath(sa.transform) + HashtableTool.ToJson(sa.info));
            }
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (skillcreate != null)
        {
            skillcreate.OnTrigger -= MyTrigger;
        }
        isUsed = false;
    }
    void MyTrigger(MyCollider2D collider)
    {
        if (isUsed)
            return;
        if (!(collider.owner is SkillServant))
        {
            return;
        }
        Stage stage = collider.GetComponent<Stage>();
        if (stage == null)
        {
            return;
        }
        // A stage whose servant is on the skill's own team is skipped without using the single
        // firing.
        if (stage.servant.team == skillcreate.team)
            return;
        // The flag is set before the switch, so an undefined target also uses up the firing.
        isUsed = true;
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(skillcreate, skillcreate.charge, skillcreate.skillId, skillcreate.owner));
                break;
            default:
                Debug.LogError("未定义的target:" + target);
                break;
        }
    }
}
