/*
 * Summons count servants of the configured id at the current position of a target role. They are
 * owned by the event's source role rather than by the target. Any target that is not a
 * RoleController throws.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// 生成动态动物，但不是当前单位
/// </summary>
public class Ability1010 : AbilityBase {
    /// <summary>
    /// 生成物数量
    /// </summary>
    public int count;

    public string createid;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        count = Convert.ToInt32(arr[0]);
        createid = arr[1];
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        RoleController role;
        if (para.target is RoleController) {
            role = (RoleController)para.target;
        }
        else {
            throw new Exception("错误的目标");
        }

        for (int i = 0; i < count; i++) {
            Hashtable gameServantItem = GamePara.skillServant[createid];
            // The position comes from roleTrans.now and is read again on each iteration.
            Vector2 pos = role.roleTrans.now.transform.position;
            SkillServant serv = SkillServantManager.current.GetServant(createid, pos, para.fromRole, para.charge, para.skillId);
        }
    }
}
