/*
 * Sets the radius of the target servant's circle collider to the configured value, and logs an
 * error if the servant has no circle collider.
 */
using System;
using System.Collections;
using UnityEngine;

public class Ability1153 : AbilityBase {

    private float times;

    private SkillServant servant;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] outPuts = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        times = Convert.ToSingle(outPuts[0]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is SkillServant) {
            servant = (SkillServant)para.target;
            if (servant.GetComponent<CircleCollider2D>() != null) {
                CircleCollider2D cirColl = servant.GetComponent<CircleCollider2D>();
                // The configured number is assigned directly as the radius, not applied as a
                // multiplier.
                cirColl.radius = times;
            } else {
                Debug.LogError("只改变圆形碰撞盒");
            }
        } else {
            Debug.Log("挂载目标错误");
        }
    }
}
