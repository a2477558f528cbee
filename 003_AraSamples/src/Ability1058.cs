/*
 * Freezes the SkillServant above the event target by pausing every affix ability on it and adding
 * to its frozen status. Each frozen servant is kept so that MyStop can restart its affixes and
 * remove the frozen entry.
 */
using System.Collections.Generic;
using UnityEngine;
//附着的Servant冰冻，冰冻中所有词条不起作用
public class Ability1058 : AbilityBase
{
    List<SkillServant> sss = new List<SkillServant>();
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        var role = para.target.GetComponentInParent<SkillServant>();
        if (role != null)
        {
            foreach (var a in role.allAffix)
            {
                Debug.Log(a.name);
                a.ablility.MyPause();
            }
            role.status.frozen.Add(true);
            sss.Add(role);
        }
        else
            Debug.LogError("目标错误:" + para.target.gameObject.name);
    }

    public override void MyStop()
    {
        base.MyStop();
        if (sss != null)
        {
            foreach (var a in sss)
            {
                foreach (var b in a.allAffix)
                {
                    // Affixes are read again from allAffix at stop time, not from a list saved
                    // when the freeze began.
                    b.ablility.MyRestart();
                }
                a.status.frozen.Remove(true);
            }
        }

    }
}
