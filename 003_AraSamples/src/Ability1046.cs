/*
 * Sets the noDebuff status on a RoleController or SkillCreated target and destroys each
 * SkillServant child of its buffParent whose info tag contains "debuff". MyStop takes the noDebuff
 * entry off again.
 */
using System.Collections.Generic;
using UnityEngine;
//免疫负面
public class Ability1046 : AbilityBase
{
    RoleController role;
    SkillCreated created;
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            role = (RoleController)para.target;
            role.status.noDebuff.Add(true);
            ClearDebuff(role.buffParent);

        }
        else if (para.target is SkillCreated)
        {
            created = (SkillCreated)para.target;
            created.status.noDebuff.Add(true);
            ClearDebuff(created.buffParent);
        }
        else
        {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }

    bool Trigger(bool bln)
    {
        return false;
    }

    public override void MyStop()
    {
        base.MyStop();
        // Both fields are checked because Execute sets only the one that matches the target's
        // type, and the other can stay null.
        if (role != null)
            role.status.noDebuff.Remove(true);
        if (created != null)
            created.status.noDebuff.Remove(true);
    }

    private void ClearDebuff(Transform buffParent)
    {
        // The owner of the SkillServant above this ability is passed to every MyDestroy call.
        var owner = sa.GetComponentInParent<SkillServant>().owner;
        for (int i = 0; i < buffParent.childCount; i++)
        {
            var ss = buffParent.GetChild(i).GetComponent<SkillServant>();
            if (ss != null && HashtableTool.GetVal<string>(ss.info, "tag", null).IndexOf("debuff") >= 0)
            {
                Debug.Log("净化" + ss);
                ss.MyDestroy(owner, true);
            }
        }
    }

}
