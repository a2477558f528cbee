/*
 * Fires at most once per MyStart. It fires the first time the SkillCreated's OnTrigger reports a
 * collider owned by a SkillServant whose GameObject has a Stage with canStand set. The result goes
 * to the skill, to that Stage, or to every role of the opposing team.
 */
using PrideNor;
using System.Collections.Generic;
using UnityEngine;
public class Trigger1035 : TriggerBase
{
    SkillCreated servant;
    /// <summary>
    /// One-shot flag. It is cleared only in MyStart, before base.MyStart runs, so each start allows
    /// one firing.
    /// </summary>
    bool wasEnable;
    public override void MyStart()
    {
        wasEnable = false;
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
                Debug.LogError("Trigger1035 ֻ�ܹ������ٻ�����ʸ��");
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
        if (wasEnable)
            return;
        if (!(collider.owner is SkillServant))
        {
            return;
        }
        SkillServant sss = (SkillServant)(collider.owner);
        Stage stage = collider.GetComponent<Stage>();
        if (stage == null)
        {
            return;
        }
        // Stages that cannot be stood on are ignored and do not use up the single firing.
        if(!stage.canStand)
        {
            return;
        }
        // The flag is set before the switch, so an undefined target also uses up the one firing.
        wasEnable = true;
        switch (target)
        {
            case 0:
                Trigger(new TAEventPara(servant, servant.charge, servant.skillId, servant.owner));
                break;
            case 1:
                Trigger(new TAEventPara(stage, servant.charge, servant.skillId, servant.owner));
                break;
            case 4:
                // Sends one group event covering every role on the team opposing the skill's
                // owner.
                TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(servant.owner.team.otherTeam.GetAllRole().ToArray()), servant.charge, servant.skillId, servant.owner));
                break;
            default:
                Debug.LogError("δ�����target:" + target);
                break;
        }
    }
}
