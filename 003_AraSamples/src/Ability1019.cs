/*
 * Deflects a SkillArrow target by rotating its current velocity about the z axis by a random angle
 * between the two configured bounds. It then makes the arrow fly again along the rotated velocity.
 */
using System;
using System.Collections;
using UnityEngine;

public class Ability1019 : AbilityBase {
    public float angle1;
    public float angle2;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        angle1 = Convert.ToSingle(arr[0]);
        angle2 = Convert.ToSingle(arr[1]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        // The SkillCreated holder only has to exist; nothing else here uses it.
        SkillCreated sc = sa.GetComponentInParent<SkillCreated>();

        if (sc == null) {
            Debug.LogError("只能挂在目标上");
            return;
        }

        if (para.target is SkillArrow) {//目标必须是SA类型
            SkillArrow arrow = (SkillArrow)para.target;

            // For example, bounds -30 and 30 can bend the arrow either way by up to 30 degrees.
            float angle = FightController.Rand(angle1, angle2);

            arrow.ReFly(VectorTool.Rotate(arrow.nowSpeed, angle, Vector3.forward));
        }
        else {
            Debug.LogError("目标错误:" + para.target.name);
        }
    }
}
