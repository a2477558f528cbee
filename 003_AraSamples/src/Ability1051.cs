/*
 * Knocks a RoleController target back and up with an instant translation away from the attackPos
 * of the SkillCreated above this ability. That SkillCreated is found in MyStart, so MyStart must
 * run before Execute.
 */
using System;
using System.Collections;
using UnityEngine;
//后退
public class Ability1051 : AbilityBase
{
    public float quality;
    int back;
    int diaup;
    SkillCreated sc;

    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        var para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');

        this.back = Convert.ToInt32(para[0]);
        this.diaup = Convert.ToInt32(para[1]);
        this.quality = Convert.ToSingle(para[2]);
    }

    public override void MyStart()
    {
        base.MyStart();
        sc = sa.GetComponentInParent<SkillCreated>();
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            var role = (RoleController)para.target;
            var dir = 1f;
            if (sc.attackPos.position.x > role.transform.position.x)
            {
                dir = -1;
            }

            // For example, back 2, diaup 1 and quality 1 with the attacker to the right move the
            // role by (-1, 1).
            role.transform.Translate(dir * quality * 0.5f * back, diaup * quality, 0, Space.World);
        }
    }
}
